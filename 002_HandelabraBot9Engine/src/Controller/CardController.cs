using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// A CardController that should be used as a base class.
    /// </summary>
    /// <typeparam name="T">The type of <see cref="ICard"/> the <see cref="CardController"/> controls.</typeparam>
    public class CardController<T> where T : ICard
    {
        /// <summary>
        /// The <see cref="GameController"/> this <see cref="CardController"/> belongs to.
        /// </summary>
        public GameController GameController { get; private set; }
        /// <summary>
        /// The <see cref="ICard"/> this <see cref="CardController"/> controls.
        /// </summary>
        public T Card { get; private set; }
        /// <summary>
        /// A dictionary of <see cref="AbilityController"/>s by <see cref="AbilityType"/>
        /// </summary>
        public Dictionary<AbilityType, IEnumerable<AbilityController>> AbilityControllers { get; protected set; }
        /// <summary>
        /// True if this card is a Batter.
        /// </summary>
        public bool IsBatter => Card.CardType == CardType.Batter;
        /// <summary>
        /// True if this card is a Pitcher.
        /// </summary>
        public bool IsPitcher => Card.CardType == CardType.Pitcher;
        /// <summary>
        /// True if this card is a Support.
        /// </summary>
        public bool IsSupport => Card.CardType == CardType.Support;
        /// <summary>
        /// The swing die from the game.
        /// </summary>
        public IDie SwingDie => GameController.Game.SwingDie;
        /// <summary>
        /// The title of the card.
        /// </summary>
        public string Title => Card.Title;

        /// <summary>
        /// Initializes a new <see cref="CardController"/> for the given card.
        /// </summary>
        /// <param name="gameController">The <see cref="GameController"/>.</param>
        /// <param name="card">The card to control.</param>
        public CardController(GameController gameController, T card)
        {
            GameController = gameController;
            Card = card;
        }
    }

    /// <summary>
    /// A CardController controlling an <see cref="ICard"/>.
    /// </summary>
    public class CardController : CardController<ICard>
    {
        /// <summary>
        /// Adds nothing to the generic base; it fixes T to ICard so the factory and the non-generic
        /// controller types can share one base type.
        /// </summary>
        public CardController(GameController gameController, ICard card) : base(gameController, card)
        {
        }

        /// <summary>
        /// Gets the corresponding CardSource.
        /// </summary>
        /// <param name="cardPart">The part that the CardSource should be based on.</param>
        /// <returns>CardSource, the CardSource corresponding to the given CardPart.</returns>
        public CardSource GetCardSource(CardPart cardPart)
        {
            // Builds a new CardSource on every call, so two calls for the same part give separate
            // objects.
            return new CardSource(this, cardPart);
        }

        /// <summary>
        /// Gets the next state for this card. This is overriden in subclasses when
        /// they have a specific state after this one.
        /// </summary>
        /// <returns>The StateType representing the next state for this card</returns>
        public virtual StateType? GetNextState()
        {
            // Null tells the caller this card does not choose a follow-on state, so the caller
            // falls back on its own choice.
            return null;
        }
    }
}
