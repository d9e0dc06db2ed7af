/*
 * Pairs a card controller with one part of its card, so the two travel together as a single value.
 */
using Handelabra.Bot9.Engine.Model;


namespace Handelabra.Bot9.Engine.Controller
{
    public class CardSource
    {
        public CardController CardController { get; private set; }
        public CardPart CardPart { get; private set; }

        public CardSource(CardController cardController, CardPart cardPart)
        {
            CardController = cardController;
            CardPart = cardPart;
        }
    }
}
