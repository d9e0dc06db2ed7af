using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.AI;
using Handelabra.Bot9.Engine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using Xunit;

namespace HandelabraBot9.Tests
{
    public class AITests
    {
        public static TheoryData<PlayerType> AITypes => new TheoryData<PlayerType>
        {
            PlayerType.SimpleAI, PlayerType.ManagersChallengeAI, PlayerType.UpperDeckAI, PlayerType.TutorialAI,
        };

        [Theory, MemberData(nameof(AITypes))]
        public void AIPlayersAnswerEveryActivationUntilGameOver(PlayerType type)
        {
            var supports = new Dictionary<TeamType, string> { { TeamType.Home, "DiceDixon" }, { TeamType.Away, "DocMullins" } };
            var game = new Game(Constants.CanonicalPitcherIdentifiers.Take(2), Constants.CanonicalBatterIdentifiers.Take(6), supports, type, type, true, 7);
            var gc = new GameController(game);
            var ais = new[] { TeamType.Home, TeamType.Away }.ToDictionary(t => t, t => AIPlayerControllerFactory.CreateInstance(type, gc, t, 7));
            var used = new List<Activation>();
            gc.OnActivationInvoker += a => { if (a.Team != null) ais[a.Team.TeamType].HandleActivation(a); };
            gc.OnDeactivationInvoker += a => { foreach (var ai in ais.Values) ai.HandleDeactivation(a); };
            foreach (var ai in ais.Values)
            {
                ai.OnUseActivation += (player, a) => { used.Add(a); a.Proceed(); };
            }

            gc.StartGame(false);
            for (int step = 0; step < 5000 && !gc.IsGameOver; step++)
            {
                if (!gc.CurrentActivations.Any())
                {
                    gc.EnterNextState();
                }
                foreach (var ai in ais.Values)
                {
                    ai.MakeNextDecision();
                }
            }

            Assert.True(gc.IsGameOver);
            foreach (var team in new[] { game.HomeTeam, game.AwayTeam })
            {
                Assert.Contains(used, a => a is PitchTokensActivation && a.Team == team);
                Assert.Contains(used, a => a is RollDiceActivation && a.Team == team);
            }
        }

        [Theory, MemberData(nameof(AITypes))]
        public void RosterFormPicksALegalTeam(PlayerType type)
        {
            var ai = AIPlayerControllerFactory.CreateInstance(type, TeamType.Home, TeamRole.Batting,
                Constants.CanonicalPitcherIdentifiers, Constants.CanonicalBatterIdentifiers, Constants.CanonicalSupportIdentifiers);

            var positions = ai.Team.Batters.Select(b => DefinitionCache.GetBatterCardDefinition(b.Identifier).Position).ToList();
            var infield = positions.Where(p => Constants.InfieldPositions.Contains(p)).ToList();
            var outfield = positions.Where(p => Constants.OutfieldPositions.Contains(p)).ToList();
            Assert.Equal(Constants.NumberOfBattersInAGame, positions.Count);
            Assert.Equal(infield.Count + outfield.Count, infield.Concat(outfield).Distinct().Count());
            Assert.True(infield.Count + positions.Count(p => p == Position.Infield) <= Constants.InfieldPositions.Length);
            Assert.True(outfield.Count + positions.Count(p => p == Position.Outfield) <= Constants.OutfieldPositions.Length);
            var pitchers = ai.Team.Pitchers.Select(p => DefinitionCache.GetPitcherCardDefinition(p.Identifier).Position).ToList();
            Assert.Equal(2, pitchers.Count);
            Assert.NotEqual(Position.ReliefPitcher, pitchers[0]);
            Assert.NotEqual(Position.StartingPitcher, pitchers[1]);
        }

        [Fact]
        public void WildcardBattersThatFillTheOpenPositionsLeaveNoneToChoose()
        {
            // Five infielders and one outfielder leave two places, which the two utility batters take.
            var chosen = new[] { "DanMartini", "HannahCait", "AnvilMcIver", "WhitneyWorldwise", "MullyNomah", "EthanRoberto", "TutorialBatter", "TutorialBatter" };

            Assert.Empty(Game.GenerateListOfSelectableBatters(Constants.CanonicalBatterIdentifiers, chosen));
        }
    }
}
