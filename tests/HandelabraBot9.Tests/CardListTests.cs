/*
 * Checks that every canonical identifier, plus the tutorial ones, loads as a valid definition, and
 * that a GameController built from all batters, all pitchers and two support cards gives each card
 * controllers for all its abilities and uses every AbilityClassType but None at least once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using Xunit;

namespace HandelabraBot9.Tests
{
    public class CardListTests
    {
        /// <summary>
        /// The tutorial cards are not in the canonical lists, so they are appended to be loaded and
        /// counted too.
        /// </summary>
        static readonly string[] Batters = Constants.CanonicalBatterIdentifiers.Append("TutorialBatter").ToArray();
        static readonly string[] Pitchers = Constants.CanonicalPitcherIdentifiers.Append("TutorialPitcher").ToArray();

        [Fact]
        public void EveryNamedIdentifierLoadsAsAValidDefinition()
        {
            Assert.All(Batters, id => Assert.True(new BatterCardDefinition(id).IsValid, id));
            Assert.All(Pitchers, id => Assert.True(new PitcherCardDefinition(id).IsValid, id));
            Assert.All(Constants.CanonicalSupportIdentifiers, id => Assert.True(new SupportCardDefinition(id).IsValid, id));
        }

        [Fact]
        public void EveryCardGetsAControllerForEachAbilityAndEveryClassTypeIsCarried()
        {
            var supports = new Dictionary<TeamType, string> { { TeamType.Home, "DiceDixon" }, { TeamType.Away, "DocMullins" } };
            var gameController = new GameController(new Game(Pitchers, Batters, supports, PlayerType.SimpleAI, PlayerType.SimpleAI));

            // One controller per player card plus one for each of the two support cards in the
            // dictionary above.
            Assert.Equal(Batters.Length + Pitchers.Length + 2, gameController.CardControllers.Count());
            foreach (var cardController in gameController.CardControllers)
            {
                // Red, white, double and special are taken unfiltered, so a null one fails the
                // test; only the trait and the support influences may be absent.
                var abilities = cardController.Card is IPlayerCard player
                    ? new[] { player.RedAbility, player.WhiteAbility, player.DoubleAbility, player.SpecialAbility }.Concat(new[] { player.Trait }.Where(a => a != null))
                    : new[] { ((SupportCard)cardController.Card).HomeInfluence, ((SupportCard)cardController.Card).AwayInfluence }.Where(a => a != null);
                foreach (var ability in abilities)
                {
                    Assert.True(cardController.AbilityControllers.ContainsKey(ability.AbilityType), cardController.Card.Identifier + " " + ability.AbilityType);
                    // Null slots in a controller list are not counted, so the non-null controllers
                    // must match the definitions one for one in number.
                    Assert.Equal(ability.Definitions.Count(), cardController.AbilityControllers[ability.AbilityType].Count(c => c != null));
                }
            }

            var carried = gameController.AllAbilityControllers.Select(c => c.Definition.AbilityClassType).Distinct();
            // Passes only when every enum value except None appears among the carried class types.
            Assert.Empty(Enum.GetValues<AbilityClassType>().Except(carried).Except(new[] { AbilityClassType.None }));
        }
    }
}
