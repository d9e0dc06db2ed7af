/*
 * Gives a power or finesse pitcher two extra abilities of the matching colour: red for power,
 * white for finesse. Using it adjusts the player card's ability count by 2. The availability
 * checks require the active pitcher to be one of the two kinds, and the prediction methods report
 * which colour it unlocks and the resulting outcome.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class DigInAbilityController : AbilityController
    {
        public DigInAbilityController(GameController gameController,
                                      Ability ability,
                                      int definitionIndex) : base(
                                          gameController, ability, definitionIndex, true)
        {
        }

        public override void UseAbility()
        {
            // Without a player card controller the use changes no counts.
            if (PlayerCardController != null)
            {
                // The two checks are independent here, so a pitcher that passes both gets 2 red
                // and 2 white.
                if (IsPowerPitcher(ActivePitcherCardController))
                {
                    GameController.AdjustAbilityCount(
                        PlayerCardController, AbilityType.Red, 2, this);
                }

                if (IsFinessePitcher(ActivePitcherCardController))
                {
                    GameController.AdjustAbilityCount(
                        PlayerCardController, AbilityType.White, 2, this);
                }
            }
        }

        /// <summary>
        /// Both availability checks use the same test, so the ability is offered exactly when it
        /// can be used.
        /// </summary>
        public override bool IsAbilityPossibleToUseThisPitch()
        {
            return IsPowerPitcher(ActivePitcherCardController) ||
                   IsFinessePitcher(ActivePitcherCardController);
        }

        public override bool CanBeUsedNow()
        {
            return IsPowerPitcher(ActivePitcherCardController) ||
                   IsFinessePitcher(ActivePitcherCardController);
        }

        /// <summary>
        /// Power is tested first, so a pitcher that passes both checks reports only red abilities
        /// as made usable. A pitcher that is neither makes nothing usable.
        /// </summary>
        public override bool? AskIfThisAbilityMakesAnotherAbilityPossibleToUse(
            AbilityController abilityController)
        {
            if (IsPowerPitcher(ActivePitcherCardController))
            {
                return abilityController.AbilityType == AbilityType.Red;
            }
            else if (IsFinessePitcher(ActivePitcherCardController))
            {
                return abilityController.AbilityType == AbilityType.White;
            }

            return false;
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(
            PitchType? initialPitchTypeValue,
            int? initialControlValue,
            int? initialSwingValue,
            int numberOfTimesUsed = 1,
            PitchResult? pitchResult = null)
        {
            var abilityOutcomes = new List<AbilityOutcome>();

            // Same precedence as above: at most one outcome is returned, red 2 for power,
            // otherwise white 2 for finesse, and an empty list for neither.
            if (IsPowerPitcher(ActivePitcherCardController))
            {
                abilityOutcomes.Add(new AbilityOutcome(
                                        this,
                                        ActiveBatterCardController,
                                        AbilityType.Red,
                                        2));
            }
            else if (IsFinessePitcher(ActivePitcherCardController))
            {
                abilityOutcomes.Add(new AbilityOutcome(
                                        this,
                                        ActiveBatterCardController,
                                        AbilityType.White,
                                        2));
            }

            return abilityOutcomes;
        }
    }
}
