/*
 * Picks one action per decision for a computer-controlled team, using fixed rules for pitching,
 * batting and die adjustment. MakeDecision runs an ordered chain of attempts, and each later
 * attempt runs only when every earlier one reported nothing done, so at most one action succeeds
 * per call. Pitch tokens are drawn from a private pool that Initialize fills and
 * TryToChoosePitchToken uses up, which gives each location and direction pair two draws before the
 * pool is refilled. Anything the specific rules do not handle falls through to a shared fallback
 * sequence that ends with any usable ability.
 */
using System;
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;
using System.Linq;

namespace Handelabra.Bot9.AI
{
	public class ManagersChallengeAIPlayerController : AIPlayerController
	{
		/// <summary>
		/// Pool of remaining pitch token pairs. Entries leave it as they are chosen, and it is
		/// rebuilt only when none of the currently offered pairs is left in it. It is null until
		/// Initialize runs, so TryToChoosePitchToken depends on that call having happened first.
		/// </summary>
		private List<PitchTokensPair> _pitchTokenPairs;

		public ManagersChallengeAIPlayerController(GameController gameController, TeamType teamType, int? randomSeed = null) : base(gameController, teamType, randomSeed)
		{
		}

		public ManagersChallengeAIPlayerController(TeamType teamType, TeamRole teamRole, IEnumerable<string> selectablePitcherIdentifiers, IEnumerable<string> selectableBatterIdentifiers, IEnumerable<string> selectableSupportIdentifiers, int? randomSeed = null) : base(teamType, teamRole, selectablePitcherIdentifiers, selectableBatterIdentifiers, selectableSupportIdentifiers, randomSeed)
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
                return PlayerType.ManagersChallengeAI;
            }
        }

        /// <summary>
        /// The pool is rebuilt whether or not the game comes from a save, so earlier draws are not
        /// carried over.
        /// </summary>
        protected override void Initialize(bool fromSavedGame)
        {
            ResetPitchTokenPairSet();
        }

        /// <summary>
        /// Two copies of every Location x Direction pair, so each pair can be drawn twice before
        /// the pool must be rebuilt; e.g. 2 locations x 2 directions gives 8 entries.
        /// </summary>
        private void ResetPitchTokenPairSet()
        {
            _pitchTokenPairs = new List<PitchTokensPair>();
            foreach (var l in Enum.GetValues(typeof(Location)))
            {
                foreach (var d in Enum.GetValues(typeof(Direction)))
                {
                    for (int i = 0; i < 2; i++)
                    {
                        _pitchTokenPairs.Add(new PitchTokensPair((Location)l, (Direction)d));
                    }
                }
            }
        }

        protected override void MakeDecision()
		{
            // Set by the first attempt that succeeds; every later block checks it, so no second
            // action is taken in the same call.
            bool playerDid = false;
            // [AIBEHAVIOR] Always roll Pitch before activating Doubles if first in turn order
            if (HasPitcherRolledPitchDiceThisTurn())
            {
                // [AIBEHAVIOR] On Pitching Turn, TryToUseAbility unless 5 Strike OR 6 Strike OR 1 Corner OR 6 Corner
                if (IsPitching())
                {
                    // The Double is held back when the pitch dice already show one of these four
                    // results; for example, Strike with 5 keeps the roll as it is, while any other
                    // result tries the Double.
                    if (!ArePitchDiceSetToValues(PitchType.Strike, 5, true)
                        && !ArePitchDiceSetToValues(PitchType.Strike, 6, true)
                        && !ArePitchDiceSetToValues(PitchType.Corner, 1, true)
                        && !ArePitchDiceSetToValues(PitchType.Corner, 6, true))
                    {
                        playerDid = TryToUseAbility(a => a.AbilityType == AbilityType.Double);
                    }
                }
                // [AIBEHAVIOR] On Batting Turn, TryToUseAbility if ball and swing die value not 1 OR strike and swing die value not 6 OR corner and unequal die values
                else if (HasBatterRolledSwingDieThisTurn() && IsBatting())
                {
                    // Example: a Corner pitch with control die 4 and swing die 4 fails every test,
                    // so no Double is tried; a swing die of 3 would try one.
                    if ((IsBall() && GetSwingDieCurrentValue() != 1) 
                        || (IsStrike() && GetSwingDieCurrentValue() != 6) 
                        || (IsCorner() && GetSwingDieCurrentValue() != GetControlDieCurrentValue()))
                    {
                        playerDid = TryToUseAbility(a => a.AbilityType == AbilityType.Double);
                    }
                }
            }
            // [AIBEHAVIOR] On first continue of Pitching Turn, reroll Pitch die if ball OR choose tokens
            if (playerDid == false)
            {
                if (IsInState(StateType.ChoosePitchTokens))
                {
                    playerDid |= TryToChoosePitchToken();
                }
                else if (IsInState(StateType.ModifyPitchRoll))
                {
                    // [AIBEHAVIOR] If ball, adjust control -1 if value 2 or 3, otherwise reroll
                    if (IsBall())
                    {
                        // Adjusts down only while the control die is 3 or less and fewer than
                        // three balls are in the count; for example, control 3 with one ball
                        // becomes 2, while control 1 cannot go lower and simply continues.
                        if (GetControlDieCurrentValue() <= 3 && GetNumberOfBallsInPitchCount() < 3)
                        {
                            if (GetControlDieCurrentValue() > 1)
                            {
                                playerDid |= TryToAdjustDie(ActivePitcherCardController, ControlDie, PositiveNegative.Negative, -1);
                            }
                            if (!playerDid)
                            {
                                playerDid |= TryToContinue();
                            }
                        }
                        else
                        {
                            // With control at 4 or more, or with three balls already counted, the
                            // pitch die itself is rerolled, and a -1 control adjustment is the
                            // fallback if no reroll was made.
                            playerDid |= TryToRerollDie(ActivePitcherCardController, PitchDie);
                            if (!playerDid)
                            {
                                playerDid |= TryToAdjustDie(ActivePitcherCardController, ControlDie, PositiveNegative.Negative, -1);
                            }
                        }
                    }
                    // [AIBEHAVIOR] Else if strike, adjust control +1 if value 4 or 5, otherwise reroll
                    else if (IsStrike())
                    {
                        // Control 4 or 5 is pushed up by one, so 5 becomes 6; at 6 there is
                        // nothing to raise, and the roll is accepted with Continue.
                        if (GetControlDieCurrentValue() >= 4)
                        {
                            if (GetControlDieCurrentValue() < 6)
                            {
                                playerDid |= TryToAdjustDie(ActivePitcherCardController, ControlDie, PositiveNegative.Positive, 1);
                            }
                            if (!playerDid)
                            {
                                playerDid |= TryToContinue();
                            }
                        }
                        else
                        {
                            // Control 1 to 3 is rerolled, with +1 as the fallback when no reroll
                            // was made.
                            playerDid |= TryToRerollDie(ActivePitcherCardController, ControlDie);
                            if (!playerDid)
                            {
                                playerDid |= TryToAdjustDie(ActivePitcherCardController, ControlDie, PositiveNegative.Positive, 1);
                            }
                        }
                    }
                    // [AIBEHAVIOR] Else if corner, make highest(1, 6) and lowest(1, 6) values closer in value, otherwise reroll, otherwise add closest +1 or -1
                    else if (IsCorner())
                    {
                        var value = GetControlDieCurrentValue();
                        // Control values 1 and 6 are already at an extreme, so they skip every
                        // Corner step here and reach the shared fallback chain below.
                        if (value > 1 && value < 6)
                        {
                            if (value <= 3)
                            {
                                // The amount moves the die the full way to the nearer extreme: 2
                                // or 3 go to 1 (value 3 gives -2), while 4 or 5 go to 6 (value 4
                                // gives +2).
                                playerDid |= TryToAdjustDie(ActivePitcherCardController, ControlDie, PositiveNegative.Negative, 1 - GetControlDieCurrentValue());
                            }
                            else
                            {
                                playerDid |= TryToAdjustDie(ActivePitcherCardController, ControlDie, PositiveNegative.Positive, 6 - GetControlDieCurrentValue());
                            }
                            if (!playerDid)
                            {
                                playerDid |= TryToRerollDie(ActivePitcherCardController, ControlDie);
                            }
                            if (!playerDid)
                            {
                                // As a last resort, the die is read again and stepped by one
                                // toward the same nearer extreme.
                                if (GetControlDieCurrentValue() <= 3)
                                {
                                    playerDid |= TryToAdjustDie(ActivePitcherCardController, ControlDie, PositiveNegative.Negative, 1);
                                }
                                else
                                {
                                    playerDid |= TryToAdjustDie(ActivePitcherCardController, ControlDie, PositiveNegative.Positive, 1);
                                }
                            }
                        }
                    }
                }
                // [AIBEHAVIOR] On Run with highest possible One die
                else if (IsInState(StateType.ModifySwingRoll))
                {
                    playerDid |= TryToGetBestPossibleSwingDieValue();
                }
            }
            // [AIBEHAVIOR] Otherwise Random Decision Tree (Shared in controller)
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
                // A relief pitcher is called only when both the pitcher's location and direction
                // are fatigued; otherwise only TryToApplyRelief is attempted.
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
                // Any ability at all is the final attempt when nothing earlier acted.
                playerDid |= TryToUseAbility(a => true);
            }
        }

        /// <summary>
        /// Returns false without acting when no pitch token activation is found; otherwise it
        /// returns true after using the activation.
        /// </summary>
        protected bool TryToChoosePitchToken()
        {
            var pitch = FindPitchTokenActivation();
            if (pitch != null)
            {
                // Keeps only pool entries whose location and direction match a pair offered by the
                // activation, so a pair with more copies left is more likely to be drawn; for
                // example, offered A and B with two copies of A and one of B left gives three
                // entries.
                var choices = _pitchTokenPairs.Where(ptp => pitch.PitchTokensPairChoices.Any(tp => ptp.Direction == tp.Direction && ptp.Location == tp.Location));
                if (choices.Count() == 0)
                {
                    // When every offered pair has been drawn out, the full pool is rebuilt and the
                    // filter runs again, because the earlier query was built over the old list.
                    ResetPitchTokenPairSet();
                    choices = _pitchTokenPairs.Where(ptp => pitch.PitchTokensPairChoices.Any(tp => ptp.Direction == tp.Direction && ptp.Location == tp.Location));
                }
                // The index is taken from the current count, and Count and ElementAt run before
                // Remove changes the list, so the lazy query still sees the chosen entry.
                var index = Random.Next(choices.Count());
                var choice = choices.ElementAt(index);
                // Removing one entry uses up one of that pair's copies, which lowers its chance on
                // later draws until the pool is rebuilt.
                _pitchTokenPairs.Remove(choice);
                pitch.GiveInfo(choice.Location, choice.Direction);
                UseActivation(pitch);
                return true;
            }
            return false;
        }
	}
}
