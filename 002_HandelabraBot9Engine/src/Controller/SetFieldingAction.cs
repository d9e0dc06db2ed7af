/*
 * Game action that sets a pitcher card's fielding to an absolute value, unlike
 * AdjustFieldingAction, which shifts it.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class SetFieldingAction : GameAction
    {
        public PitcherCardController PitcherCardController { get; private set; }

        public int FieldingToSet { get; private set; }

        public SetFieldingAction(GameController gameController, PitcherCardController player, int fielding, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            this.PitcherCardController = player;
            this.FieldingToSet= fielding;
        }

        /// <summary>
        /// Counts as redundant when the card's current fielding already equals the target; for
        /// example, setting 3 on a card already at 3.
        /// </summary>
        public override bool IsRedundant()
        {
            return (this.PitcherCardController.PitcherCard.Fielding == FieldingToSet);
        }

        public override void DoAction()
        {
            this.PitcherCardController.PitcherCard.SetFielding(FieldingToSet);
        }
    }
}
