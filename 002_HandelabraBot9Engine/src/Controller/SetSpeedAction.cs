/*
 * A game action that replaces a batter card's speed with a fixed value, unlike AdjustSpeedAction,
 * which adds to the current speed.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    #region GameController

    public class SetSpeedAction : GameAction
    {
        public BatterCardController BatterCardController { get; private set; }

        public int SpeedToSet { get; private set; }

        public SetSpeedAction(GameController gameController, BatterCardController player, int speed, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            this.BatterCardController = player;
            this.SpeedToSet = speed;
        }

        /// <summary>
        /// The action counts as redundant when the speed already equals the target; for example,
        /// setting 3 on a batter whose speed is 3.
        /// </summary>
        public override bool IsRedundant()
        {
            return BatterCardController.BatterCard.Speed == SpeedToSet;
        }

        public override void DoAction()
        {
            this.BatterCardController.BatterCard.SetSpeed(SpeedToSet);
        }
    }
    #endregion
}
