/*
 * Ability, used automatically and at most once per pitch, that gives the active pitcher one more
 * ability of a set type when the active batter's current handedness matches the configured one.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class GainAbilityVersusHandednessAbilityController : AbilityController
    {
        public GainAbilityVersusHandednessAbilityController(GameController gameController, Ability ability, int definitionIndex, Handedness ifHandedness, AbilityType abilityTypeToGain)
            : base(gameController, ability, definitionIndex, true)
        {
            IfHandedness = ifHandedness;
            AbilityTypeToGain = abilityTypeToGain;
        }

        public Handedness IfHandedness { get; private set; }
        public AbilityType AbilityTypeToGain { get; private set; }

        public override bool AutoUseWhenActivated
        {
            get
            {
                return true;
            }
        }

        public override int? NumberOfUsesPerPitch
        {
            get
            {
                return 1;
            }
        }

        public override void UseAbility()
        {
            // Handedness is checked when the ability is used, not when it is activated; on a
            // mismatch the use does nothing.
            if (ActiveBatterCardController.PlayerCard.ActiveHandedness == IfHandedness)
            {
                GameController.AdjustAbilityCount(ActivePitcherCardController, AbilityTypeToGain, 1, this);
            }
        }

        /// <summary>
        /// Reports another ability as made usable only when handedness matches and that ability's
        /// type is the one gained. Otherwise it returns false, never null.
        /// </summary>
        public override bool? AskIfThisAbilityMakesAnotherAbilityPossibleToUse(AbilityController abilityController)
        {
            if (ActiveBatterCardController.PlayerCard.ActiveHandedness == IfHandedness)
            {
                return (abilityController.AbilityType == AbilityTypeToGain);
            }

            return false;
        }
    }
}
