using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.AI;
using Handelabra.Bot9.Engine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Example;
using Xunit;

namespace HandelabraBot9.Tests
{
    public class AITests
    {
        /// <summary>
        /// The four AI kinds that every theory in this class runs against.
        /// </summary>
        public static TheoryData<PlayerType> AITypes => new TheoryData<PlayerType>
        {
            PlayerType.SimpleAI, PlayerType.ManagersChallengeAI, PlayerType.UpperDeckAI, PlayerType.TutorialAI,
        };

        [Theory, MemberData(nameof(AITypes))]
        public void AIPlayersAnswerEveryActivationUntilGameOver(PlayerType type)
        {
            // The same AI kind plays both sides, and the log lines are dropped.
            var gameController = Match.Play(7, type, type, line => { });
            var game = gameController.Game;

            Assert.True(gameController.IsGameOver);
            // Each side chose its pitch tokens, and both the pitch and the swing were rolled.
            Assert.Contains(game.Journal.FindPitchTokenEntries(), e => e.Team == game.HomeTeam);
            Assert.Contains(game.Journal.FindPitchTokenEntries(), e => e.Team == game.AwayTeam);
            Assert.NotEmpty(game.Journal.FindThrowPitchEntriesWhere(e => true));
        }

        [Theory, MemberData(nameof(AITypes))]
        public void RosterFormPicksALegalTeam(PlayerType type)
        {
            // The AI picks a home batting team from the full canonical pools of pitchers, batters
            // and support cards.
            var ai = AIPlayerControllerFactory.CreateInstance(type, TeamType.Home, TeamRole.Batting,
                Constants.CanonicalPitcherIdentifiers, Constants.CanonicalBatterIdentifiers, Constants.CanonicalSupportIdentifiers);

            var positions = ai.Team.Batters.Select(b => DefinitionCache.GetBatterCardDefinition(b.Identifier).Position).ToList();
            var infield = positions.Where(p => Constants.InfieldPositions.Contains(p)).ToList();
            var outfield = positions.Where(p => Constants.OutfieldPositions.Contains(p)).ToList();
            Assert.Equal(Constants.NumberOfBattersInAGame, positions.Count);
            // No named position appears twice among the infield and outfield picks.
            Assert.Equal(infield.Count + outfield.Count, infield.Concat(outfield).Distinct().Count());
            // Wildcard Infield batters take the infield places left open, so named infielders plus
            // wildcards cannot exceed the number of infield positions.
            Assert.True(infield.Count + positions.Count(p => p == Position.Infield) <= Constants.InfieldPositions.Length);
            Assert.True(outfield.Count + positions.Count(p => p == Position.Outfield) <= Constants.OutfieldPositions.Length);
            var pitchers = ai.Team.Pitchers.Select(p => DefinitionCache.GetPitcherCardDefinition(p.Identifier).Position).ToList();
            // The first pitcher fills the starting slot and the second fills the relief slot.
            Assert.Equal(2, pitchers.Count);
            Assert.NotEqual(Position.ReliefPitcher, pitchers[0]);
            Assert.NotEqual(Position.StartingPitcher, pitchers[1]);
        }

        [Fact]
        public void WildcardBattersThatFillTheOpenPositionsLeaveNoneToChoose()
        {
            // Five infielders and one outfielder leave two places, which the two utility batters take.
            var chosen = new[] { "DanMartini", "HannahCait", "AnvilMcIver", "WhitneyWorldwise", "MullyNomah", "EthanRoberto", "TutorialBatter", "TutorialBatter" };

            // Once every open position is filled, no canonical batter is left to choose.
            Assert.Empty(Game.GenerateListOfSelectableBatters(Constants.CanonicalBatterIdentifiers, chosen));
        }
    }
}
