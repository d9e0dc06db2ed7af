namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Defines an interface for a card such as a player or support card (e.g. Mound Visit).
    /// </summary>
    /// <see cref="IPlayerCard" />
    public interface ICard
	{
        /// <summary>
        /// Whether the card is a pitcher, a batter or a support card.
        /// </summary>
        CardType CardType { get; }

        string Identifier { get; }

        string Title { get; }

        /// <summary>
        /// Ejected and benched are separate states, and each has its own method.
        /// </summary>
        bool IsEjected { get; }

        bool IsBenched { get; }

        CardDefinition CardDefinition { get; }

        void Eject();

        void Bench();
    }
}
