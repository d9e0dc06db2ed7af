namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Used for creating game card objects.
    /// </summary>
    public static class CardFactory
    {
        /// <summary>
        /// Creates the card.
        /// </summary>
        /// <returns>The card.</returns>
        /// <param name="type">Type.</param>
        /// <param name="identifier">Identifier.</param>
        public static ICard CreateCard (CardType type, string identifier)
        {
            // Returns null for any CardType without a case below. Cards made here get no team.
            ICard card = null;

            switch (type) {
            case CardType.Batter:
                card = CreateBatterCard (identifier);
                break;

            case CardType.Pitcher:
                card = CreatePitcherCard (identifier);
                break;

            case CardType.Support:
                card = CreateSupportCard (identifier);
                break;
            }

            return card;
        }

        /// <summary>
        /// Creates a new batter card.
        /// </summary>
        /// <returns>The batter card.</returns>
        /// <param name="identifier">Identifier.</param>
        /// <param name="team">Team.</param>
        public static BatterCard CreateBatterCard (string identifier, Team team = null)
        {
            // Null when the definition is missing or invalid. A warning is logged, nothing is
            // thrown, and callers must check for null.
            BatterCard card = null;

            BatterCardDefinition cardDefinition = DefinitionCache.GetBatterCardDefinition (identifier);

            if (cardDefinition != null && cardDefinition.IsValid) {
                card = new BatterCard (cardDefinition, team);
            } else {
                Log.Warning ("Batter definition for " + identifier + " not found.");
            }

            return card;
        }

        /// <summary>
        /// Creates a new pitcher card.
        /// </summary>
        /// <returns>The pitcher card.</returns>
        /// <param name="identifier">Identifier.</param>
        /// <param name="team">Team.</param>
        public static PitcherCard CreatePitcherCard (string identifier, Team team = null)
        {
            // Same null-on-failure rule as for batters. The optional team is handed to the card
            // unchanged.
            PitcherCard card = null;

            PitcherCardDefinition cardDefinition = DefinitionCache.GetPitcherCardDefinition (identifier);

            if (cardDefinition != null && cardDefinition.IsValid) {
                card = new PitcherCard (cardDefinition, team);
            } else {
                Log.Warning ("Pitcher definition for " + identifier + " not found.");
            }

            return card;
        }

        /// <summary>
        /// Creates a new support card.
        /// </summary>
        /// <returns>The support card.</returns>
        /// <param name="identifier">Identifier.</param>
        public static SupportCard CreateSupportCard (string identifier)
        {
            // Support cards take no team. A failed lookup returns null after a warning.
            SupportCard card = null;

            SupportCardDefinition cardDefinition = DefinitionCache.GetSupportCardDefinition (identifier);

            if (cardDefinition != null && cardDefinition.IsValid) {
                card = new SupportCard (cardDefinition);
            } else {
                Log.Warning ("Support definition for " + identifier + " not found.");
            }

            return card;
        }
    }
}
