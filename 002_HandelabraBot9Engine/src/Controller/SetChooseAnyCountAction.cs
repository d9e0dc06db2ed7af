/*
 * Records the result of a choose-any on a player's card. It stores the allowed ability types and
 * the count on the card. It then marks the ability behind each listed type as earned for this
 * pitch, skipping any type the player has no controller for. Null choices are still passed to the
 * card, but no abilities are marked.
 */
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Bot9.Engine.Controller
{
    public class SetChooseAnyCountAction : GameAction
    {
        public PlayerCardController PlayerCardController { get; private set; }
        public IEnumerable<AbilityType> AbilityTypeChoices { get; private set; }
        public int NumberOfChoices { get; private set; }

        public SetChooseAnyCountAction(GameController gameController, PlayerCardController playerCardController, IEnumerable<AbilityType> types, int numberOfChoices, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            PlayerCardController = playerCardController;
            AbilityTypeChoices = types;
            NumberOfChoices = numberOfChoices;
        }
        public override void DoAction()
        {
            this.PlayerCardController.PlayerCard.SetChooseAny(AbilityTypeChoices, NumberOfChoices);
            if (AbilityTypeChoices != null)
            {
                foreach (AbilityType at in AbilityTypeChoices)
                {
                    AbilityController ac = this.GameController.FindAbilityController(this.PlayerCardController, at);
                    if (ac != null)
                    {
                        ac.Ability.SetEarnedThisPitch(true);
                    }
                }

            }
        }
    }
}
