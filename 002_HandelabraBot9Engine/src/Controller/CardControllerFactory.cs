using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// Used to create <see cref="CardController"/>s.
    /// </summary>
    public class CardControllerFactory
    {    
        /// <summary>
        /// Used to create a new <see cref="CardController"/> for the given <see cref="ICard"/>.
        /// </summary>
        /// <typeparam name="T">The generic type must be an <see cref="ICard"/>.</typeparam>
        /// <param name="gameController">The <see cref="GameController"/> of the game this <see cref="ICard"/> is a part of.</param>
        /// <param name="card">The <see cref="ICard"/> to create a <see cref="CardController"/> for.</param>
        /// <returns>CardController, the newly created CardController.</returns>
        public static CardController CreateInstance<T>(GameController gameController, T card) where T : ICard
        {
            CardController cardController = null;

            // Batter, Pitcher and Support are the only types handled; any other CardType leaves
            // the result null, and callers must check for it.
            switch (card.CardType)
            {
                case CardType.Batter:
                    // "as" yields null when the runtime type does not match the CardType, so the
                    // new controller would then wrap a null card.
                    cardController = new BatterCardController(gameController, card as BatterCard);
                    break;
                case CardType.Pitcher:
                    cardController = new PitcherCardController(gameController, card as PitcherCard);
                    break;
                case CardType.Support:
                    cardController = new SupportCardController(gameController, card as SupportCard);
                    break;
            }

            return cardController;
        }
    }
}
