/*
 * Lets the pitcher treat a Corner pitch as a Strike. It can be used only while the pitch die shows
 * Corner, and using it just marks it in effect. While in effect, AskIfPitchTypeIsChanged answers
 * Strike for any Corner query. The effect lasts until an action moves the game into the
 * PitcherRelief state.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class LevelSwingAbilityController : AbilityController
    {
        public LevelSwingAbilityController(GameController gameController,
                                           Ability ability,
                                           int definitionIndex) : base(
                                               gameController, ability, definitionIndex, true)
        {
        }

        public override void UseAbility()
        {
            SetToInEffect();
        }

        public override bool CanBeUsedNow()
        {
            if (IsPitchDieSetToValue(PitchType.Corner))
            {
                return true;
            }

            return false;
        }

        public override PitchType? AskIfPitchTypeIsChanged(PitchType pitchType)
        {
            if (IsInEffectByController &&
                pitchType == PitchType.Corner)
            {
                return PitchType.Strike;
            }

            // Other pitch types, and Corner while not in effect, fall back to the base answer.
            return base.AskIfPitchTypeIsChanged(pitchType);
        }

        public override void AfterAction(GameAction action)
        {
            // The in-effect check comes first, so the reset happens only once per use.
            if (IsInEffectByController &&
                IsGoingToState(action, StateType.PitcherRelief))
            {
                SetToNotInEffect();
            }
        }

        public override string ToFriendlyString()
        {
            return "Treat {C} as {S} pitches.";
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(
            PitchType? initialPitchTypeValue,
            int? initialControlValue,
            int? initialSwingValue,
            int numberOfTimesUsed = 1,
            PitchResult? pitchResult = null)
        {
            // A single outcome describing the Corner-to-Strike change, whatever the inputs.
            return new List<AbilityOutcome>
                   {
                       new AbilityOutcome(
                           this, PitchType.Corner, PitchType.Strike)
                   };
        }
    }
}
