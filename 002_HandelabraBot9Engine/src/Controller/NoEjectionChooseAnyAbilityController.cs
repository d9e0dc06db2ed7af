/*
 * Protects the active pitcher from ejection while granting choose-any picks. Using it switches the
 * protection on and then runs the normal choose-any use, and AskIfPitcherCanBeEjected answers
 * false while it is on. In "or" mode, the protection ends as soon as this player's choose-any
 * count is reduced.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class NoEjectionChooseAnyAbilityController : ChooseAnyAbilityController
    {
        public NoEjectionChooseAnyAbilityController(
            GameController gameController,
            Ability ability,
            int definitionIndex,
            AndOr andOrChooseAny,
            int numberOfChoices,
            IEnumerable<AbilityType> choices)
            : base(
                gameController, ability, definitionIndex, numberOfChoices, choices, andOrChooseAny)
        {
        }

        public override void UseAbility()
        {
            SetToInEffect();

            base.UseAbility();
        }

        public override void AfterAction(GameAction action)
        {
            // In "and" mode, nothing here ends the effect.
            if (IsOr() &&
                action is AdjustChooseAnyCountAction &&
                PlayerCardController != null)
            {
                AdjustChooseAnyCountAction adjustChooseAnyCountAction =
                    action as AdjustChooseAnyCountAction;

                if (adjustChooseAnyCountAction.Adjustment < 0 &&
                    adjustChooseAnyCountAction.PlayerCard == PlayerCardController.Card)
                {
                    SetToNotInEffect();
                }
            }
        }

        public override bool? AskIfPitcherCanBeEjected(PitcherCardController pitcher)
        {
            if (IsInEffectByController)
            {
                // Returns null rather than true when inactive, so it gives no answer instead of
                // allowing ejection outright.
                return false;
            }

            return null;
        }
    }
}
