/*
 * Game action that, once run, changes by a signed amount the fielding of the pitcher card held by
 * the given pitcher controller.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class AdjustFieldingAction : GameAction
    {
        public PitcherCardController PitcherCardController { get; private set; }

        public int FieldingAdjustment { get; private set; }

        public AdjustFieldingAction(GameController gameController, PitcherCardController player, int fieldingAdjustment, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            this.PitcherCardController = player;
            this.FieldingAdjustment = fieldingAdjustment;
        }

        public override void DoAction()
        {
            // The card is reached through the controller at run time, so it is the PitcherCard the
            // controller holds when the action executes.
            this.PitcherCardController.PitcherCard.AdjustFielding(FieldingAdjustment);
        }
    }
}
