/*
 * Shows the result of runners advancing. DidPerformAction only starts a coroutine, so the action
 * is reported finished later. The coroutine waits until the game background allows play, refreshes
 * the HUD, and plays a contact sound for some reasons. When there is a reason to show, it displays
 * a "Safe!" notification and finishes the action from that notification's callback. Otherwise it
 * finishes the action at once.
 */
using System.Collections;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
    using Engine.Model;
    using UnityEngine;

    public class AdvanceRunnersActionView : GameActionView
    {
        public HUDPanel HUDPanel;

        public NotificationPanel NotificationPanel;

        public DiceBox DiceBox;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            var ara = action as AdvanceRunnersAction;

            StartCoroutine(ShowResultWhenBackgroundFinished(ara));
        }
        #endregion

        private IEnumerator ShowResultWhenBackgroundFinished(AdvanceRunnersAction ara)
        {
            // The first yield defers all work by at least one frame, even when the background
            // already allows play.
            yield return null;
            while (!GameBackgroundBase.Instance.CanGameProceed())
            {
                yield return null;
            }
            string reason = null;
            string sound = null;
            // UnopposedRunRoll, RunnersOnly, RunnerOutBatterAdvance and HitAndRun leave both
            // strings null, so no sound or notification appears. HitByPitch has text but no sound.
            // A reason not listed here gets the default text.
            switch (ara.AdvanceRunnersReason)
            {
                case AdvanceRunnersReason.Double:
                    reason = "It's a double!";
                    sound = "Contact - Safe Ending";
                    break;
                case AdvanceRunnersReason.FourBalls:
                    reason = "The batter walks.";
                    sound = "Contact - Safe Ending";
                    break;
                case AdvanceRunnersReason.UnopposedRunRoll:
                    break;
                case AdvanceRunnersReason.HitByPitch:
                    reason = "Hit by pitch!";
                    break;
                case AdvanceRunnersReason.HomeRun:
                    reason = "Home Run!";
                    sound = "Contact - Safe Ending";
                    break;
                case AdvanceRunnersReason.Single:
                case AdvanceRunnersReason.AutomaticSingle:
                    reason = "It's a single!";
                    sound = "Contact - Safe Ending";
                    break;
                case AdvanceRunnersReason.RunnersOnly:
                    break;
                case AdvanceRunnersReason.RunnerOutBatterAdvance:
                    break;
                case AdvanceRunnersReason.HitAndRun:
                    break;
                default:
                    reason = "Not sure why!";
                    break;
            }

            var game = ara.GameController.Game;

            // The HUD is refreshed from the game's current state before any sound or message.
            HUDPanel.UpdateFromGame(game);

            if (sound != null)
            {
                EffectsHelper.PlayEffect(sound, false);
            }

            // Each path calls FinishProcessingGameAction exactly once: from the notification
            // callback when there is text, otherwise straight away.
            if (reason != null)
            {
                NotificationPanel.ShowNotification("Safe!", reason, null, false, () =>
                {
                    FinishProcessingGameAction(ara);
                });
            }
            else
            {
                FinishProcessingGameAction(ara);
            }
        }
    }
}
