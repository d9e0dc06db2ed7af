/*
 * A choose-any ability that also turns contact or crush results into fouls. Using it puts it in
 * effect, and only the AND form also runs the base choose-any behavior straight away. Before a
 * pitch result is evaluated, it runs that evaluation early; on contact or crush it takes effect
 * and sets the result to Foul, and otherwise it drops out of effect. A new pitch also clears it.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.Engine.Controller
{
    public class FoulContactChooseAnyAbilityController : ChooseAnyAbilityController
    {
        
        public FoulContactChooseAnyAbilityController(GameController gameController, Ability ability, int definitionIndex, AndOr andOrChooseAny, int numberOfChoices, IEnumerable<AbilityType> choices)
            : base(gameController, ability, definitionIndex, numberOfChoices, choices, andOrChooseAny)
        {
        }

        public override void UseAbility()
        {
            SetToInEffect();
            if (IsAnd())
            {
                base.UseAbility();
            }
        }

        public override void BeforeAction(GameAction action)
        {
            if (action is EvaluatePitchResultAction)
            {
                EvaluatePitchResultAction evaluationAction = action as EvaluatePitchResultAction;
                // Running the evaluation here fills in PitchResult. The later normal DoAction sees
                // a result already set and keeps the Foul written below.
                evaluationAction.DoAction();
                if (IsContact(evaluationAction) || IsCrush(evaluationAction))
                {
                    TakeEffect(false);
                    GameController.SetPitchResult(evaluationAction, Model.PitchResult.Foul, this);
                }
                else
                {
                    SetToNotInEffect();
                }
            }
        }

        public override void ResetOnNewPitch()
        {
            SetToNotInEffect();
        }

        public override string ToFriendlyString()
        {
            return "Contact is a foul and " + base.ToFriendlyString();
        }
    }
}
