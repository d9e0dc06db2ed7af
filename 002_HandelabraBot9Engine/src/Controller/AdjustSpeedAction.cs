/*
 * A game action that changes a batter card's speed by a signed amount; the batter card does the
 * adjusting, and the action only carries the target, the amount and the optional causing ability.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    #region GameController

    public class AdjustSpeedAction : GameAction
    {
        public BatterCardController BatterCardController { get; private set; }

        /// <summary>
        /// This amount is added to the current speed rather than replacing it; SetSpeedAction sets
        /// the speed to a fixed value instead.
        /// </summary>
        public int SpeedAdjustment { get; private set; }

        public AdjustSpeedAction(GameController gameController, BatterCardController player, int batterAdjustment, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            this.BatterCardController = player;
            this.SpeedAdjustment = batterAdjustment;
        }

        public override void DoAction()
        {
            this.BatterCardController.BatterCard.AdjustSpeed(SpeedAdjustment);
        }
    }
    #endregion
}
