/*
 * An ability that gives the active batter +1 speed after a contact or crush when the swing die
 * shows 2 or 3. It also predicts that effect for outcome enumeration.
 */
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Bot9.Engine.Controller
{
    public class StretchItOutAbilityController : AbilityController
    {
        #region Constructor
        public StretchItOutAbilityController(GameController gameController,
                                                        Ability ability,
                                                        int definitionIndex) : base(gameController,
                                                                                     ability,
                                                                                     definitionIndex,
                                                                                     false)
        {
        }
        #endregion

        public override void AfterAction(GameAction action)
        {
            // may be triggered on a crush or a contact
            if (IsContact(action) || IsCrush(action))
            {
                // swing die must be 2 or 3.
                if (IsSwingDieCurrentValue(2) || IsSwingDieCurrentValue(3))
                {
                    // The ability is marked as taking effect before the speed adjustment is
                    // requested, and the ability is credited as the source.
                    TakeEffect(true);
                    this.GameController.AdjustSpeed(ActiveBatterCardController, 1, this);
                }
            }
        }

        /// <summary>
        /// Only a Contact result with a swing of 2 or 3 yields an outcome. That outcome is certain,
        /// with probability 1 and AdjustSpeed set to 1. Any other input returns an empty list.
        /// </summary>
        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            List<AbilityOutcome> outcomes = new List<AbilityOutcome>();
            if (pitchResult.HasValue && initialSwingValue.HasValue)
            {
                if (pitchResult.Value == PitchResult.Contact && (initialSwingValue.Value == 2 || initialSwingValue.Value == 3))
                {
                    var outcome = new AbilityOutcome(this, 1.0f);
                    outcome.AdjustSpeed = 1;
                    outcomes.Add(outcome);
                }
            }
            return outcomes;
        }
    }
}
