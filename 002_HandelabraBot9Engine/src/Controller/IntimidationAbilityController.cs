/*
 * Fatigues the pitcher by one and grants the player one white ability. When the fatigue request
 * succeeds, the team's continue option is switched off and the ability stays in effect until the
 * matching fatigue increase lands. At that point AfterAction switches continue back on and ends
 * the effect. The white ability is granted whether or not the fatigue succeeded.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class IntimidationAbilityController : AbilityController
    {
        public IntimidationAbilityController(GameController gameController,
                                             Ability ability,
                                             int definitionIndex) : base(
                                                 gameController, ability, definitionIndex, true)
        {
        }

        public override void UseAbility()
        {
            if (FatiguePitcher(1, Team))
            {
                DeactivateContinue(Team);

                SetToInEffect();
            }

            if (PlayerCardController != null)
            {
                GameController.AdjustAbilityCount(
                    PlayerCardController, AbilityType.White, 1, this);
            }
        }

        public override void AfterAction(GameAction gameAction)
        {
            // Only a fatigue increase whose source is this controller counts, so fatigue from
            // other abilities does not release the hold on continue.
            if (gameAction is IncreaseFatigueAction &&
                gameAction.AbilitySource == this)
            {
                GameController.ActivateContinueIfApplicable(
                    PlayerCardController.PlayerCard.Team);

                SetToNotInEffect();
            }
        }

        public override bool? AskIfThisAbilityMakesAnotherAbilityPossibleToUse(
            AbilityController abilityController)
        {
            // Once used this pitch, it no longer claims to enable white abilities.
            return !HasBeenUsedThisPitch(this) &&
                   abilityController.AbilityType == AbilityType.White;
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(
            PitchType? initialPitchTypeValue,
            int? initialControlValue,
            int? initialSwingValue,
            int numberOfTimesUsed = 1,
            PitchResult? pitchResult = null)
        {
            var abilityOutcomes = new List<AbilityOutcome>();

            var outcome = new AbilityOutcome(this, 1);
            outcome.AbilityGainResult = new AbilityGainResult(
                ActiveBatterCardController,
                AbilityType.White,
                1);

            // The prediction mirrors UseAbility: one use, one white ability gained, one fatigue.
            outcome.GainFatigue = 1;

            abilityOutcomes.Add(outcome);

            return abilityOutcomes;
        }
    }
}
