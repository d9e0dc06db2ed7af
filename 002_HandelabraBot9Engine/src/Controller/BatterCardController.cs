/*
 * Controls a batter card: it derives the batter's winning run-roll threshold from the card's
 * speed, and it reports which base, if any, the batter occupies by comparing the card with the
 * game's three base-runner slots.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class BatterCardController : PlayerCardController
    {
        public BatterCardController(GameController gameController, BatterCard batterCard) : base(gameController, batterCard){}

        public BatterCard BatterCard => (BatterCard)Card;

        public override int GetMinimumWinningRunRoll()
        {
            // More speed lowers the threshold. For example, a speed of 2 gives
            // Constants.MinimumRunRoll minus 2.
            return Constants.MinimumRunRoll - BatterCard.Speed;
        }

        public bool IsOnBase => GetBaseThisRunnerIsOn != null;

        /// <summary>
        /// Checks first, second, then third base. A null result means the batter is not on base,
        /// and IsOnBase relies on that.
        /// </summary>
        public Base? GetBaseThisRunnerIsOn
        {
            get
            {
                if (GameController.Game.FirstBaseRunner == BatterCard)
                {
                    return Base.FirstBase;
                }
                if (GameController.Game.SecondBaseRunner == BatterCard)
                {
                    return Base.SecondBase;
                }
                if (GameController.Game.ThirdBaseRunner == BatterCard)
                {
                    return Base.ThirdBase;
                }

                return null;
            }
        }

    }
}
