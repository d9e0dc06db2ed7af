using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class UncrushableChooseAnyAbilityController : ChooseAnyAbilityController
    {
        public UncrushableChooseAnyAbilityController(GameController gameController, Ability ability, int definitionIndex, AndOr andOrChooseAny, int numberOfChoices, IEnumerable<AbilityType> choices)
            : base(gameController, ability, definitionIndex, numberOfChoices, choices, andOrChooseAny)
        {
        }

        public override void UseAbility()
        {
            // Marked in effect as soon as it is used so the crush check below sees it, even when
            // it is restricted to its controller.
            SetToInEffect();//a player uncrushable ability can be restricted to its controller, so lets just set it to in effect because we're using it
            // For an "or" choice, choosing uncrushable replaces the other options, so the base
            // choices run only for "and".
            if (IsAnd())
            {
                base.UseAbility();
            }
        }

        public override void BeforeAction(GameAction action)
        {
            if (IsThrowPitch(action))
            {
                // Only a crushing pitch is changed; any other pitch means the choice was spent
                // without effect, so it is cleared.
                if (IsCrush(action))
                {
                    GameController.AbilityTakesEffect(this, false, null);//lets just set this to in effect right now because we're doing the selected action, then its effects will take place
                    GameController.MakeUncrushable(action as ThrowPitchAction, this);
                }
                else
                {
                    SetToNotInEffect();
                }
            }
        }

        public override string ToFriendlyString()
        {
            return "This pitch is uncrushable";
        }

        public override bool? AskIfPitchIsCrushable()
        {
            // A pitch is reported crushable exactly when this ability is not in effect.
            return !IsInEffectByController;
        }

    }
}
