/*
 * Controls a pitcher card: it derives the winning run-roll threshold from fielding and tells
 * whether this pitcher can come in as a reliever.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class PitcherCardController : PlayerCardController
    {
        public PitcherCardController(GameController gameController, PitcherCard card) : base(gameController, card){}

        public PitcherCard PitcherCard => (PitcherCard)Card;

        /// <summary>
        /// A pitcher can relieve only if it is neither benched nor ejected and is not already the
        /// active pitcher.
        /// </summary>
        public bool CanRelievePitcher => !PitcherCard.IsBenched && !PitcherCard.IsEjected && PitcherCard != GameController.Game.ActivePitcher;

        public override int GetMinimumWinningRunRoll()
        {
           return Constants.MinimumRunRoll - PitcherCard.Fielding;
        }
    }
}
