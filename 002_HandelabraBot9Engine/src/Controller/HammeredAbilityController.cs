/*
 * An ability that turns a contact with a swing of 5 or 6 into a crush. It can be used only when
 * the pitch is crushable and the dice do not show a ball, a corner, or a strike with control 6;
 * using it only puts it in effect. Before the pitch result is evaluated, it runs the evaluation
 * early and then either overrides the result to Crush or drops out of effect. The threat analysis
 * returns the Crush outcome for a contact swing of 5 or 6 and null otherwise.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.Engine.Controller
{
    public class HammeredAbilityController : AbilityController
    {
        public HammeredAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, true)
        {
        }

        #region AbilityController Methods

        public override bool CanBeUsedNow()
        {
            // Because && binds tighter than ||, the control-6 test applies only to the strike: a
            // ball or a corner blocks use at any control, while a strike blocks it only at control
            // 6.
            if (IsPitchDieSetToValue(PitchType.Ball) || IsPitchDieSetToValue(PitchType.Corner) ||
                IsPitchDieSetToValue(PitchType.Strike) && IsControlDieSetToValue(6))
            {
                return false;
            }

            return GameController.IsPitchCrushable();
        }

        public override void UseAbility()
        {
            SetToInEffect();
        }
      
        public override void BeforeAction(GameAction action)
        {
            if (action is EvaluatePitchResultAction)
            {
                EvaluatePitchResultAction evaluationAction = action as EvaluatePitchResultAction;
                evaluationAction.DoAction();
                // Swing is nullable, and a null swing equals neither 5 nor 6, so it falls through
                // to the not-in-effect branch.
                if (IsContact(evaluationAction) && (evaluationAction.Swing == 5 || evaluationAction.Swing == 6))
                {
                    TakeEffect(false);
                    GameController.SetPitchResult(evaluationAction, Model.PitchResult.Crush, this);
                }
                else
                {
                    SetToNotInEffect();
                }
            }
        }

        public override string ToFriendlyString()
        {
            return "5s and 6s crush";
        }

        #endregion

        #region Threat Analysis Methods

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            if (IsContact() && initialSwingValue.HasValue)
            {
                if (initialSwingValue.Value == 5 || initialSwingValue.Value == 6)
                {
                    AbilityOutcome outcome = new AbilityOutcome(this, PitchResult.Crush, 1);

                    return new AbilityOutcome[] { outcome };
                }
            }

            return null;
        }

        #endregion
    }
}
