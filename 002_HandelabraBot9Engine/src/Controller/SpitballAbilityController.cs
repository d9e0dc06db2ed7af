/*
 * A pitcher ability that turns a Strike into a Corner 2 pitch at the risk of ejection. It is put
 * in effect as soon as it becomes available. Using it, only while the pitch die shows Strike,
 * records whether the pitcher was fully fatigued and resets the pitch dice. While it is in effect
 * and ejection is allowed, a move to ChoosePitchTokens is redirected to RollForEjection. There,
 * AfterAction rolls the control die and ejects on a low roll before the effect and the flag are
 * cleared.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class SpitballAbilityController : CustomStateAbilityController
    {
        /// <summary>
        /// Property key for the fatigue flag. It is read at the ejection roll and cleared
        /// afterwards so it does not carry into a later use.
        /// </summary>
        private const string UsedWhileFatigued = "UsedWhileFatigued";

        public SpitballAbilityController(GameController gameController,
                                         Ability ability,
                                         int definitionIndex) : base(
                                             gameController, ability, definitionIndex, false, StateType.RollForEjection)
        {
        }

        public override bool CanBeUsedNow()
        {
            if (IsPitchDieSetToValue(PitchType.Strike))
            {
                return true;
            }

            return false;
        }

        public override void UseAbility()
        {
            if (IsPitchDieSetToValue(PitchType.Strike))
            {
                if (IsPitcherFullyFatigued())
                {
                    SetProperty(UsedWhileFatigued, true);
                }
                GameController.SetPitcherDiceValues(
                    PitchType.Corner,
                    2,
                    true,
                    SetDieReason.PitchSet,
                    false,
                    this);
            }
        }

        public override void BeforeAction(GameAction action)
        {
            if (GameController.AskIfPitcherCanBeEjected(
                    ActivePitcherCardController))
            {
                // The redirect is applied before the action runs, so the state change is replaced
                // rather than followed.
                ChangeNextStateIfInEffect(
                    action, StateType.ChoosePitchTokens, StateType.RollForEjection);
            }
        }

        public override void AfterAction(GameAction action)
        {
            if (IsGoingToState(action, StateType.RollForEjection) &&
                IsAbilitySource(action, this))
            {
                // Only a state entry caused by this ability triggers the roll, and the roll is
                // tagged EjectionRoll so the branch below can recognise it.
                GameController.ActivateDice(new IDie[]
                                            {
                                                ControlDie
                                            }, RollDiceReason.EjectionRoll,
                                            ActivePitcherCardController,
                                            null,
                                            false,
                                            this);
            }

            if (IsRollDieAction(action, RollDiceReason.EjectionRoll) &&
                IsAbilitySource(action, this))
            {
                // Pitchers who are fully fatigued instead eject on a roll of 1-3.
                int ejectionRateCap = 1;
                // For example, a roll of 2 ejects a fully fatigued pitcher (2 ≤ 3) but not one
                // that is not fully fatigued (2 > 1).
                if (GetPropertyBool(UsedWhileFatigued, false))
                {
                    ejectionRateCap = 3;
                }
                if (IsControlDieLessThanOrEqualTo(ejectionRateCap, false))
                {
                    GameController.EjectActivePitcher(this);
                }

                ClearProperty(UsedWhileFatigued);
                SetToNotInEffect();
            }
        }

        /// <summary>
        /// Nothing extra happens during the custom state; the roll is driven from AfterAction.
        /// </summary>
        public override void UseAbilityDuringCustomState(bool fromSavedGame)
        {
        }

        public override void AbilityBecomesAvailable()
        {
            SetToInEffect();
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(
            PitchType? initialPitchTypeValue,
            int? initialControlValue,
            int? initialSwingValue,
            int numberOfTimesUsed = 1,
            PitchResult? pitchResult = null)
        {
            // Any other starting pitch type returns null, not an empty list.
            if (initialPitchTypeValue == PitchType.Strike)
            {
                var outcome = new AbilityOutcome(
                    this,
                    new PitchDicePair(PitchType.Corner, 2, true));

                return new[]
                {
                    outcome
                };
            }

            return null;
        }
    }
}
