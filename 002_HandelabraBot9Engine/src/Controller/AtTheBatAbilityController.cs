/*
 * Raises the Batter's Swing Die by two for each strike in the current at bat. UseAbility applies
 * the bonus through GameController.AdjustDieValue. GetAbilityOutcomePossibilities predicts the
 * same raised value, capped at the highest die value. GetAllDieAdjustments and CanAdjustDie tell
 * callers that the shift is +2 per strike and that it raises the Swing Die.
 */
using Handelabra.Bot9.Engine.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// An Ability that lets the Batter modify their Swing Die based on the balls and strikes in the At Bat.
    /// </summary>
    public class AtTheBatAbilityController : AbilityController
    {
        public AtTheBatAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, false)
        {
        }

        public override void UseAbility()
        {
            // With no strikes the modifier is 0, so the adjustment call still happens but changes
            // nothing.
            int modifier = 2 * GetStrikeCount();
            GameController.AdjustDieValue(SwingDie, modifier, this);
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(
            PitchType? initialPitchTypeValue,
            int? initialControlValue,
            int? initialSwingValue,
            int numberOfTimesUsed = 1,
            PitchResult? pitchResult = null)
        {
            if (GetStrikeCount() > 0 && initialSwingValue != null)
            {
                int modifier = 2 * GetStrikeCount();
                int newValue = (int)initialSwingValue + modifier;
                // Example: a swing of 4 with 2 strikes gives 4 + 4 = 8, which is then clamped to
                // Constants.MaximumNumericalDieValue if that is lower.
                newValue = Math.Min(Constants.MaximumNumericalDieValue, newValue);
                AbilityOutcome outcome = new AbilityOutcome(this, newValue, (int)initialSwingValue, 1f);
                return new AbilityOutcome[] { outcome };
            }
            // Null means there is no outcome to predict: either there are no strikes or the swing
            // value is not known yet.
            return null;
        }

        public override IEnumerable<int> GetAllDieAdjustments()
        {
            return new int[] { 2 * GetStrikeCount() };
        }

        public override bool CanAdjustDie(NumericalDie die, PositiveNegative direction)
        {
            return die == SwingDie && (direction == PositiveNegative.Positive || direction == PositiveNegative.Either);
        }
    }
}
