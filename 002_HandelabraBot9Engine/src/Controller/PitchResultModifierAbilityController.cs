/*
 * Base class for abilities that may replace the computed pitch result. Using the ability only
 * marks it in effect. The change happens in BeforeAction when an evaluate-pitch-result action
 * arrives. Subclasses decide the new result through AskIfPitchResultIsChanged.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public abstract class PitchResultModifierAbilityController : AbilityController
    {
        public PitchResultModifierAbilityController(GameController gameController, Ability ability, int definitionIndex, bool isOptional) : base(gameController, ability, definitionIndex, isOptional)
        {
        }
        public override void UseAbility()
        {
            this.SetToInEffect();
        }

        public override void BeforeAction(GameAction action)
        {
            // Runs only for an evaluate-pitch-result action while the ability is in effect. Each
            // such evaluation either applies a change or clears the in-effect mark, so the mark
            // lasts for one evaluation at most.
            if (action is EvaluatePitchResultAction && this.IsInEffect)
            {
                EvaluatePitchResultAction evaluateAction = (EvaluatePitchResultAction)action;
                if (evaluateAction.PitchType.HasValue && evaluateAction.Control.HasValue && evaluateAction.Swing.HasValue)
                {
                    PitchResult? pitchResult = this.AskIfPitchResultIsChanged(evaluateAction);
                    if (pitchResult.HasValue)
                    {
                        // The ability takes effect before the new pitch result is set on the
                        // action.
                        this.TakeEffect(false);
                        this.GameController.SetPitchResult(evaluateAction, pitchResult.Value, this);
                    }
                    else
                    {
                        this.SetToNotInEffect();
                    }
                }
                else
                {
                    this.SetToNotInEffect();
                }
            }
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            if (initialPitchTypeValue.HasValue && initialControlValue.HasValue && initialSwingValue.HasValue)
            {
                // The control and swing values are passed as both the incoming and the natural
                // values.
                PitchResult? result = this.AskIfPitchResultIsChanged(initialPitchTypeValue, initialControlValue, initialControlValue, initialSwingValue, initialSwingValue);
                if (result.HasValue)
                {
                    var outcome = new AbilityOutcome(this, result.Value, 1f);
                    return new AbilityOutcome[] { outcome };
                }
            }

            // Returns null, not an empty list, when the values are incomplete or the result would
            // not change.
            return null;
        }

        public abstract override PitchResult? AskIfPitchResultIsChanged(PitchType? incomingPitchType, int? incomingControlValue, int? incomingNaturalControlValue, int? swingValue, int? naturalSwingValue);
    }
}
