namespace Handelabra.Bot9.Engine.Model
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines a card in a player's deck, either their deck or their hand.
    /// </summary>
    public interface IPlayerCard : ICard
	{
        /// <summary>
        /// Null when the card has no handedness in effect.
        /// </summary>
        Handedness? ActiveHandedness { get; }

        Ability RedAbility { get; }

        Ability WhiteAbility { get; }

        Ability DoubleAbility { get; }

        Ability SpecialAbility { get; }

        Ability Trait { get; }

        IEnumerable<AbilityType> ChooseAnyTypes { get; }

        /// <summary>
        /// How many red abilities the card has; change it only through the adjust and set methods.
        /// </summary>
        int RedAbilityCount { get; }

        int WhiteAbilityCount { get; }

        /// <summary>
        /// Count for the choose-any ability, limited to the types in ChooseAnyTypes.
        /// </summary>
        int ChooseAnyCount { get; }

        PlayerCardDefinition PlayerCardDefinition { get; }

        Model.Team Team { get; }

        /// <summary>
        /// Adds the amount to the count for the given type; a negative amount lowers it.
        /// </summary>
        void AdjustAbilityCount(AbilityType type, int amount);

        void SetAbilityCount(AbilityType type, int amount);

        /// <summary>
        /// Sets which ability types a choose-any may pick from; the amount is optional.
        /// </summary>
        void SetChooseAny(IEnumerable<AbilityType> types, int? amount);

        void AdjustChooseAny(int amount);

        /// <summary>
        /// Finds an ability of this player card.
        /// </summary>
        /// <param name="type">The type of ability to find.</param>
        Ability FindAbility(AbilityType type);

        /// <summary>
        /// Whether an ability of the given type can be used right now.
        /// </summary>
        bool IsAbilityAvailable(AbilityType type);

        void SetHandedness(Handedness handedness);
    }
}
