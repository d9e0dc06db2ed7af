/*
 * Displays the result of a thrown pitch as a short message, holds it for three seconds and then
 * calls the completion handler. AnimatePitchResult is a coroutine, so the caller must run it, e.g.
 * with StartCoroutine, for the wait and the handler to happen.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
    public class PitchResultPanel : MonoBehaviour
    {
        public TextMeshProUGUI ResultLabel;

        public IEnumerator AnimatePitchResult(ThrowPitchAction action, Action completionHandler)
        {
            // A ball count of 0 is shown as Engine.Constants.NumberOfBallsForAWalk, so a ball that
            // leaves the count at 0 reads as that number rather than "Ball 0!"; strikes follow the
            // same rule with NumberOfStrikesForAnOut.
            var balls = action.GameController.Game.Balls;
            if (balls == 0)
            {
                balls = Engine.Constants.NumberOfBallsForAWalk;
            }

            var strikes = action.GameController.Game.Strikes;
            if (strikes == 0)
            {
                strikes = Engine.Constants.NumberOfStrikesForAnOut;
            }

            var message = string.Empty;

            switch (action.PitchResult)
            {
                case Engine.Model.PitchResult.Ball:
                    message = string.Format("Ball {0}!", balls);
                    break;
                case Engine.Model.PitchResult.Strike:
                    message = string.Format("Strike {0}!", strikes);
                    break;
                case Engine.Model.PitchResult.Foul:
                    message = string.Format("Foul Ball! Strike {0}.", strikes);
                    break;
                case Engine.Model.PitchResult.Contact:
                    message = "Contact!";
                    break;
                case Engine.Model.PitchResult.Crush:
                    message = "Crush!";
                    break;
                case Engine.Model.PitchResult.HitByPitch:
                    message = "Hit by pitch!";
                    break;
                // An unhandled result still shows text and still reaches the handler after the
                // wait.
                default:
                    message = "Unknown!";
                    Debug.LogWarningFormat("Unhandled pitch result: {0}", action.PitchResult);
                    break;
            }

            ResultLabel.text = message;
            yield return new WaitForSeconds(3.0f);
            // The handler is called with no null check, so a handler must always be supplied.
            completionHandler();
        }
    }
}
