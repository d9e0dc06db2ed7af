/*
 * Picks one action per decision for a simpler computer-controlled team, first handling pitch
 * tokens, pitch-roll adjustment or swing-roll adjustment depending on the current state. Each
 * later attempt runs only if nothing earlier reported success, so one call makes at most one
 * action. Pitch tokens are chosen at random from the offered pairs with no memory of earlier
 * picks. After the state-specific step, a Double is tried before the shared fallback chain.
 */
using System;
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;
using System.Linq;

namespace Handelabra.Bot9.AI
{
	public class SimpleAIPlayerController : AIPlayerController
	{
		public SimpleAIPlayerController(GameController gameController, TeamType teamType, int? randomSeed = null) : base(gameController, teamType, randomSeed)
		{
		}

		public SimpleAIPlayerController(TeamType teamType, TeamRole teamRole, IEnumerable<string> selectablePitcherIdentifiers, IEnumerable<string> selectableBatterIdentifiers, IEnumerable<string> selectableSupportIdentifiers, int? randomSeed = null) : base(teamType, teamRole, selectablePitcherIdentifiers, selectableBatterIdentifiers, selectableSupportIdentifiers, randomSeed)
		{
		}

        public override float RunRollsReactionTime
        {
            get
            {
                return .5f;
            }
        }

        public override PlayerType PlayerType
        {
            get
            {
                return PlayerType.SimpleAI;
            }
        }

        protected override void MakeDecision()
		{
            bool playerDid = false;
            // If the pitch token state has no activation, nothing is done here and the fallback
            // chain below still runs.
            if (IsInState(StateType.ChoosePitchTokens))
            {
                var activation = FindPitchTokenActivation();
                if (activation != null)
                {
                    // Each call picks one offered pair at random, so the same pair can come up on
                    // consecutive pitches.
                    var choice = activation.PitchTokensPairChoices.TakeRandom(1, Random).First();
                    activation.GiveInfo(choice.Location, choice.Direction);
                    UseActivation(activation);
                    playerDid = true;
                }
            }
            else if (IsInState(StateType.ModifyPitchRoll))
            {
                // Ball wants the control die at 1 and Strike wants it at 6; Corner
                // accepts any control value and continues at once.
                if (IsPitchDieSetToValue(PitchType.Ball))
                {
                    if (IsControlDieSetToValue(1))
                    {
                        playerDid |= TryToContinue();
                    }
                    else if (GetControlDieCurrentValue() > 1)
                    {
                        // No amount is passed here, so the step size is whatever TryToAdjustDie
                        // uses by default; a reroll is tried only when no adjustment was made and
                        // the die shows 6.
                        playerDid |= TryToAdjustDie(ActivePitcherCardController, ControlDie, PositiveNegative.Negative);
                        if (!playerDid && IsControlDieSetToValue(6))
                        {
                            playerDid |= TryToRerollDie(ActivePitcherCardController, ControlDie);
                        }
                    }
                }
                else if (IsPitchDieSetToValue(PitchType.Strike))
                {
                    // A Strike with control already at 6 is accepted as it stands.
                    if (IsControlDieSetToValue(6))
                    {
                        playerDid |= TryToContinue();
                    }
                    else if (GetControlDieCurrentValue() < 6)
                    {
                        // Mirror of the Ball case: push toward 6, and reroll only from 1 when
                        // no adjustment was made.
                        playerDid |= TryToAdjustDie(ActivePitcherCardController, ControlDie, PositiveNegative.Positive);
                        if (!playerDid && IsControlDieSetToValue(1))
                        {
                            playerDid |= TryToRerollDie(ActivePitcherCardController, ControlDie);
                        }
                    }
                }
                else if (IsPitchDieSetToValue(PitchType.Corner))
                {
                    playerDid |= TryToContinue();
                }
            }
            else if (IsInState(StateType.ModifySwingRoll))
            {
                playerDid |= TryToGetBestPossibleSwingDieValue();
            }
            if (!playerDid)
            {
                // A Double is tried only when the state-specific step did nothing, and it comes
                // before rolling dice.
                playerDid |= TryToActivateDouble();
            }
            if (!playerDid)
            {
                playerDid |= TryToRollDice();
            }
            if (!playerDid)
            {
                playerDid |= TryToChooseHandedness();
            }
            if (!playerDid)
            {
                // A relief pitcher is called only when both location and direction are fatigued;
                // TryToApplyRelief is the fallback either way.
                if (GameController.IsPitcherLocationFatigued() && GameController.IsPitcherDirectionFatigued())
                {
                    playerDid |= TryToCallReliefPitcher();
                }
                if (!playerDid)
                {
                    playerDid |= TryToApplyRelief();
                }
            }
            if (!playerDid)
            {
                playerDid |= TryToApplyFatigue();
            }
            if (!playerDid)
            {
                playerDid |= TryToContinue();
            }
            if (!playerDid)
            {
                // Using any ability is the last attempt when all earlier ones did nothing.
                playerDid |= TryToUseAbility(a => true);
            }
        }
	}
}
