/*
 * Ability that adds one to the swing die when the pitch die shows a strike and runners are in
 * scoring position. AfterAction watches for a change to the swing roll during the ModifySwingRoll
 * state and activates the ability if the swing is 5 or less. UseAbility then applies the +1
 * through the game controller. The same runner-and-strike test gates the trait, auto-use,
 * DoesModifyDie and the outcome preview, so all of them agree on when the bonus applies.
 */
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;
using System.Linq;


namespace Handelabra.Bot9.Engine.Controller
{
    public class ClutchHittingAbilityController : AbilityController
    {
        public ClutchHittingAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, false)
        {
        }

        public override bool ActivateTraitEvenWhenNotOptional
        {
            get
            {
                return AreRunnersInScoringPosition() && IsPitchDieSetToValue(PitchType.Strike);
            }
        }

        public override bool AutoUseWhenActivated
        {
            get
            {
                // Auto-use is suppressed whenever another current activation from the same card
                // would also modify the swing die. This ability's own activation is excluded from
                // that check.
                return AreRunnersInScoringPosition() &&
                        IsPitchDieSetToValue(PitchType.Strike) &&
                        !GameController.CurrentAbilityActivations.Any(a => a.AbilityController != this
                                                                            && a.AbilityController.CardController == CardController
                                                                            && a.AbilityController.DoesModifyDie(SwingDie, false));
            }
        }

        public override bool DoesModifyDie(IDie die, bool requirePredictableValue)
        {
            // requirePredictableValue is ignored here; only the die type and the two game
            // conditions decide the answer.
            if (AreRunnersInScoringPosition() && IsPitchDieSetToValue(PitchType.Strike) && die.DieType == DieType.Swing)
            {
                return true;
            }
            return false;
        }

        public override void AfterAction(GameAction action)
        {
            // A swing of 6 or more does not trigger activation. For example, a swing of 5
            // qualifies and becomes 6 after UseAbility.
            if (IsCurrentState(StateType.ModifySwingRoll)
                && IsPitchDieSetToValue(PitchType.Strike)
                && IsSwingDieCurrentValueLessThanOrEqualTo(5)
                && HasSwingRollChanged(action)
                && AreRunnersInScoringPosition())
            {
                GameController.ActivateAbility(this, false, this);
            }
        }

        public override void UseAbility()
        {
            GameController.AdjustDieValue(GameController.Game.SwingDie, 1, this);
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            if (AreRunnersInScoringPosition() && IsPitchDieSetToValue(PitchType.Strike) && initialSwingValue.HasValue)
            {
                var abilityResult = new AbilityOutcome(this, initialSwingValue.Value + 1, initialSwingValue.Value);

                return new List<AbilityOutcome>() { abilityResult };
            }
            return null;
        }

        public override string ToFriendlyString()
        {
            return "+1 to Swing vs (S) with RISP.";
        }
    }
}
