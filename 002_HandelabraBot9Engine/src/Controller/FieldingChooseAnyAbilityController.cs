/*
 * Adjusts the active pitcher's fielding by a fixed amount, then also runs the inherited choose-any
 * step, but only when AndOr is And. With Or or null, using it only changes fielding.
 */
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Bot9.Engine.Controller
{
    public class FieldingChooseAnyAbilityController : ChooseAnyAbilityController
    {
        public int FieldingAdjustment { get; private set; }
        public FieldingChooseAnyAbilityController(GameController gameController, Ability ability, int definitionIndex, AndOr andOrChooseAny, int numberOfChoices, IEnumerable<AbilityType> choices, int fieldingAmount)
            : base(gameController, ability, definitionIndex, numberOfChoices, choices, andOrChooseAny)
        {
            FieldingAdjustment = fieldingAmount;
        }
        public override void UseAbility()
        {
            GameController.AdjustFielding(ActivePitcherCardController, FieldingAdjustment, this);

            if (IsAnd()) // Use Choose Any part
            {
                base.UseAbility();
            }
        }
    }
}
