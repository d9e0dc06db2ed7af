/*
 * Instantiates a front or back card view under a parent, choosing the support or player prefab
 * from the card's type, then activates, configures and names it. The prefab set is loaded from
 * Resources on first use and kept in a static field for later calls.
 */
using Handelabra.Bot9.Engine.Model;
using UnityEngine;

using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
    public static class CardViewFactory
    {
        /// <summary>
        /// Loaded lazily on first use; assigning it beforehand skips the Resources load.
        /// </summary>
        public static CardViewPrefabs CardViewPrefabs;

        public static CardView CreateCardView(CardController cardController, CardViewType type, Transform parent, bool useSmallSprites=false) {

            if (CardViewPrefabs == null) {
                CardViewPrefabs = Resources.Load<CardViewPrefabs>("CardViewPrefabs");
            }

            CardView prefab = null;
            // Both enum values are handled, each splitting support cards from every other card
            // type.
            switch(type) {
                case CardViewType.FullCardFront:
                    prefab = cardController.Card.CardType == CardType.Support ? CardViewPrefabs.FullSupportCardFrontPrefab : CardViewPrefabs.FullPlayerCardFrontPrefab;
                    break;
                case CardViewType.FullCardBack:
                    prefab = cardController.Card.CardType == CardType.Support ? CardViewPrefabs.FullSupportCardBackPrefab : CardViewPrefabs.FullPlayerCardBackPrefab;
                    break;
            }

            var instance = UnityEngine.Object.Instantiate(prefab, parent);

            instance.gameObject.SetActive(true);
            instance.Configure(cardController, useSmallSprites);
            // Gives names such as "CardView <identifier> FullCardBack" for finding instances in
            // the hierarchy.
            instance.name = string.Format("CardView {0} {1}", cardController.Card.Identifier, type);

            return instance;
        }

        public enum CardViewType
        {
            FullCardFront,
            FullCardBack,
        }
    }
}
