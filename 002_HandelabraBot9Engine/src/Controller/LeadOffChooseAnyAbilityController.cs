/*
 * A choose-any ability that grants a different number of choices when the bases are empty. With no
 * runners and a player card controller present, it sets the player's choose-any count to
 * IfNoOneOnBaseNumberOfChoices. Otherwise it falls back to the normal choose-any use with
 * numberOfChoices. The base is given null for the and/or setting.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class LeadOffChooseAnyAbilityController : ChooseAnyAbilityController
    {
        public int IfNoOneOnBaseNumberOfChoices { get; private set; }

        public LeadOffChooseAnyAbilityController(
            GameController gameController,
            Ability ability,
            int definitionIndex,
            int numberOfChoices,
            IEnumerable<AbilityType> choices,
            int ifNoOneOnBaseNumber)
            : base(
                gameController,
                ability,
                definitionIndex,
                numberOfChoices,
                choices,
                null)
        {
            IfNoOneOnBaseNumberOfChoices = ifNoOneOnBaseNumber;
        }

        public override void UseAbility()
        {
            if (AreBasesEmpty() && PlayerCardController != null)
            {
                GameController.SetPlayerChooseAnyCount(
                    PlayerCardController, Choices, IfNoOneOnBaseNumberOfChoices);
            }
            else
            {
                base.UseAbility();
            }
        }
    }
}
