/*
 * The MVP choose-any ability. Using it puts it in effect, grants one extra Special ability use to
 * the active batter, and then runs the base choose-any behavior. In the OR form the two grants are
 * linked after each action. When this player's choose-any count drops, the ability takes effect
 * and the extra Special use is taken back. When one of this player's Special counts drops, it
 * takes effect and the choose-any count is set to zero, so spending one grant forfeits the other.
 * Moving to the throw pitch state takes it out of effect.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.Engine.Controller
{
    public class MvpChooseAnyAbilityController : ChooseAnyAbilityController
    {
        public MvpChooseAnyAbilityController(GameController gameController, Ability ability, int definitionIndex, AndOr andOrChooseAny, int numberOfChoices, IEnumerable<AbilityType> choices)
            : base(gameController, ability, definitionIndex, numberOfChoices, choices, andOrChooseAny)
        {
        }

        public override void UseAbility()
        {
            SetToInEffect();

            GameController.AdjustAbilityCount(ActiveBatterCardController, AbilityType.Special, 1, this);

            base.UseAbility();
        }

        public override void AfterAction(GameAction action)
        {

            if (IsOr() && action is AdjustChooseAnyCountAction)
            {
                AdjustChooseAnyCountAction adjustCount = action as AdjustChooseAnyCountAction;

                // Only decreases on this player's own card count; an action that raises the count
                // does not trigger the link.
                if (PlayerCardController != null && adjustCount.PlayerCard == PlayerCardController.PlayerCard && adjustCount.Adjustment < 0)
                {
                    GameController.AbilityTakesEffect(this, false);

                    if (IsOr())
                    {
                        GameController.AdjustAbilityCount(ActiveBatterCardController, AbilityType.Special, -1, this);
                    }
                }
            }

            if (IsOr() && action is AdjustAbilityCountAction)
            {
                AdjustAbilityCountAction adjustCount = action as AdjustAbilityCountAction;
                // The count is matched through the adjusted ability's player card controller, so
                // only Special abilities belonging to this player count, and only when their count
                // is lowered.
                if (adjustCount.AbilityController.PlayerCardController != null && adjustCount.AbilityController.PlayerCardController == PlayerCardController
                    && adjustCount.AbilityController.AbilityType == AbilityType.Special && adjustCount.Adjustment < 0)
                {
                    GameController.AbilityTakesEffect(this, false);

                    if (IsOr() && PlayerCardController != null)
                    {
                        GameController.SetPlayerChooseAnyCount(PlayerCardController, Choices, 0);
                    }
                }
            }
            
            if (IsGoingToState(action, StateType.ThrowPitch))
            {
                SetToNotInEffect();
            }
        }

        public override bool? AskIfThisAbilityMakesAnotherAbilityPossibleToUse(AbilityController abilityController)
        {
            if (!IsInEffectByController)
            {
                // While the ability is not in effect, it reports any Special ability as made
                // usable, and otherwise it defers to the base answer, treating null as false. Once
                // it is in effect it reports false for everything.
                return abilityController.AbilityType == AbilityType.Special || (base.AskIfThisAbilityMakesAnotherAbilityPossibleToUse(abilityController) ?? false);
            }
            return false;
        }

        public override string ToFriendlyString()
        {
            return string.Format("MVP {0} any {1} ({2})", AndOrChooseAny, NumberOfChoices, Choices.ToCommaList());
        }
    }
}
