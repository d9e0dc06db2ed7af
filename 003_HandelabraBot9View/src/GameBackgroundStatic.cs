/*
 * Sound-only background with no visuals: it plays crowd, swing, catch and umpire effects for pitch
 * results and for the crush roll state. Effects are scheduled with delays taken from the public
 * fields, and each override returns after a single frame instead of waiting for the sounds. For
 * strikes it uses the base WillSwingOnStrike to choose between a swing-miss sound with later catch
 * and umpire calls and a called strike.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;

namespace Handelabra.Bot9.View
{
	public class GameBackgroundStatic : GameBackgroundBase
    {
        public float PitchResultDelay = 1.2f;
        public float PitchUmpireBallStrikeDelay = 2.0f;
        public float PitchUmpireFoulDelay = 2.7f;

        /// <summary>
        /// Extra delay added to both the catch and umpire sounds when the batter swings and misses.
        /// </summary>
        public float PitchSwingingStrikeDelay = 0.4f;

        public override IEnumerator AnimateStateChange(StateController stateController, bool continuingGame)
        {
            switch (stateController.StateType)
            {
                case StateType.CrushRoll:
                    EffectsHelper.PlayEffect("crowd_crush", true, 1f, 0.0f, 1.0f);
                    break;
            }
            yield return null;
        }

        public override IEnumerator AnimateGameAction(GameAction gameAction)
        {
            if (gameAction is ThrowPitchAction tpa)
            {
                Game game = gameAction.GameController.Game;
                EffectsHelper.PlayEffect("pitch_throw");

                switch (tpa.PitchResult)
                {
                    case PitchResult.Ball:
                        EffectsHelper.PlayEffect("pitch_catch", delay: PitchResultDelay);

                        var ballSound = "Ball";
                        // Either value selects BallFour; any other ball count plays the plain Ball
                        // call.
                        if (game.Balls == 0 || game.Balls == Engine.Constants.NumberOfBallsForAWalk) // 0 is the base state
                        {
                            ballSound = "BallFour";
                        }
                        EffectsHelper.PlayUmpireEffect(ballSound, delay: PitchUmpireBallStrikeDelay);
                        break;
                    case PitchResult.Contact:
                        EffectsHelper.PlayEffect("swing_contact", delay: this.PitchResultDelay);
                        break;
                    case PitchResult.Crush:
                        EffectsHelper.PlayEffect("swing_crush", delay: this.PitchResultDelay);
                        break;
                    case PitchResult.Foul:
                        EffectsHelper.PlayEffect("swing_contact", delay: this.PitchResultDelay);
                        EffectsHelper.PlayUmpireEffect("Foul", delay: this.PitchUmpireFoulDelay);
                        break;
                    case PitchResult.Strike:
                        var pitchCatchDelay = this.PitchResultDelay;
                        // With the default fields, a swinging miss plays the miss at 1.2, the
                        // catch at 1.6 and any umpire call at 2.4; a called strike plays the catch
                        // at 1.2 and the call at 2.0.
                        bool exciteSwingMiss = WillSwingOnStrike(tpa);
                        float umpireDelay = 0f;
                        if (exciteSwingMiss)
                        {
                            EffectsHelper.PlayEffect("swing_miss", delay:this.PitchResultDelay);
                            umpireDelay = this.PitchSwingingStrikeDelay;
                        }
                        EffectsHelper.PlayEffect("pitch_catch", delay: this.PitchResultDelay + umpireDelay);

                        // No umpire sounds on a swinging strike...
                        string soundName = null;
                        var strikes = gameAction.GameController.Game.Strikes;
                        // StrikeThree plays on the out even after a swing, while the plain Strike
                        // call plays only for a called strike.
                        if (strikes == Engine.Constants.NumberOfStrikesForAnOut)
                        {
                            soundName = "StrikeThree";
                        }
                        else if (!exciteSwingMiss)
                        {
                            soundName = "Strike";
                        }
                        if (soundName != null) {
                            EffectsHelper.PlayUmpireEffect(soundName, delay: PitchUmpireBallStrikeDelay + umpireDelay);
                        }

                        break;
                }
            }

            // Effects are already scheduled, so one frame's yield lets the game continue while
            // they play.
            yield return null;
        }
    }
}
