/*
 * An ability for the active batter that raises their speed by one and marks their trait as ignored
 * for the current swing. Using the ability issues the speed change and then the ignore through the
 * game controller. When a new pitch starts, the trait is un-ignored if it is still ignored, so the
 * effect lasts for one pitch. The threat analysis reports the same effect as a single outcome.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ChokeUpAbilityController : AbilityController
    {
        public ChokeUpAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, true)
        {
        }

        #region AbilityController Methods

        public override void UseAbility()
        {
            GameController.AdjustSpeed(ActiveBatterCardController, 1, this);
            GameController.IgnoreTrait(ActiveBatterCardController, AbilityType.Trait, this);
        }

        public override void ResetOnNewPitch()
        {
            // Checking the flag first means an un-ignore is issued only when the trait is actually
            // ignored.
            if(ActiveBatterCardController.PlayerCard.Trait.IsIgnored)
            {
                GameController.UnignoreTrait(ActiveBatterCardController, AbilityType.Trait, this);
            }
        }

        public override string ToFriendlyString()
        {
            return "Speed +1 and lose their trait this swing.";
        }
        #endregion

        #region Threat Analysis Methods

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            AbilityOutcome outcome = new AbilityOutcome(this, 1);
            outcome.AdjustSpeed = 1;
            outcome.IgnoreTrait = true;
            if (initialSwingValue.HasValue)
            {
                // This ability leaves the swing die alone, so the initial swing is passed for both
                // arguments; for example, a swing of 4 gives SwingDieResult(4, 4).
                outcome.SwingDieResult = new SwingDieResult(initialSwingValue.Value, initialSwingValue.Value);
            }

            return new AbilityOutcome[] { outcome };
        }
        #endregion
    }
}
