/*
 * Caches card definitions by card type and identifier in one static two-level dictionary, so each
 * valid definition is built once and shared afterwards. The three getters share one path: get the
 * type's subcache, return a hit, or build, validate and store a new definition.
 */
using System.Collections.Generic;

namespace Handelabra.Bot9.Engine.Model
{
    public class DefinitionCache
    {
        /// <summary>
        /// Outer key is the card type, inner key the identifier; inner dictionaries are created on
        /// first use by GetSubcache and live for the whole process.
        /// </summary>
        static Dictionary<CardType, Dictionary<string, CardDefinition>> _cardCache = new Dictionary<CardType, Dictionary<string, CardDefinition>> ();

        public static BatterCardDefinition GetBatterCardDefinition (string identifier)
        {
            BatterCardDefinition batterDefinition = null;

            Dictionary<string, CardDefinition> subcache = GetSubcache (CardType.Batter);

            // A hit is returned without checking validity again, since only definitions that
            // passed IsValid are ever stored.
            if (subcache.ContainsKey (identifier)) {
                batterDefinition = subcache [identifier] as BatterCardDefinition;
            } else {
                // On a miss the definition is built from the identifier; an invalid one is neither
                // stored nor returned, so the caller gets null and the next call for that
                // identifier builds it again.
                BatterCardDefinition newDefinition = new BatterCardDefinition (identifier);
                if (newDefinition != null && newDefinition.IsValid) {
                    batterDefinition = newDefinition;
                    subcache [identifier] = batterDefinition;
                }
            }

            return batterDefinition;
        }

        public static PitcherCardDefinition GetPitcherCardDefinition (string identifier)
        {
            PitcherCardDefinition pitcherDefinition = null;

            Dictionary<string, CardDefinition> subcache = GetSubcache (CardType.Pitcher);

            if (subcache.ContainsKey (identifier)) {
                pitcherDefinition = subcache [identifier] as PitcherCardDefinition;
            } else {
                PitcherCardDefinition newDefinition = new PitcherCardDefinition (identifier);
                if (newDefinition != null && newDefinition.IsValid) {
                    pitcherDefinition = newDefinition;
                    subcache [identifier] = pitcherDefinition;
                }
            }

            return pitcherDefinition;
        }

        public static SupportCardDefinition GetSupportCardDefinition (string identifier)
        {
            SupportCardDefinition supportDefinition = null;

            Dictionary<string, CardDefinition> subcache = GetSubcache (CardType.Support);

            if (subcache.ContainsKey (identifier)) {
                supportDefinition = subcache [identifier] as SupportCardDefinition;
            } else {
                SupportCardDefinition newDefinition = new SupportCardDefinition (identifier);
                if (newDefinition != null && newDefinition.IsValid) {
                    supportDefinition = newDefinition;
                    subcache [identifier] = supportDefinition;
                }
            }

            return supportDefinition;
        }

        /// <summary>
        /// Returns the inner dictionary for a card type, creating and registering it on first
        /// request.
        /// </summary>
        static Dictionary<string, CardDefinition> GetSubcache (CardType cardType)
        {
            Dictionary<string, CardDefinition> subCache = null;

            if (_cardCache.ContainsKey (cardType)) {
                subCache = _cardCache [cardType];
            } else {
                subCache = new Dictionary<string, CardDefinition> ();
                _cardCache [cardType] = subCache;
            }

            return subCache;
        }
    }
}
