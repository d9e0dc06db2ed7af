/*
 * Checks the AI players against the engine. Each AI type plays a whole game against itself and
 * builds a legal roster, and the Upper Deck AI's scoring helpers are checked on a game stopped at
 * the first pitch. AtFirstPitch builds and advances that game, UpperDeckAI attaches an AI
 * controller for one side to it, and the tests set dice values on the game before asking for
 * scores.
 */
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
        /// Each theory below runs once for each of these four AI types.
        /// </summary>
        public static TheoryData<PlayerType> AITypes => new TheoryData<PlayerType>
        {
            PlayerType.SimpleAI, PlayerType.ManagersChallengeAI, PlayerType.UpperDeckAI, PlayerType.TutorialAI,
        };

        [Theory, MemberData(nameof(AITypes))]
        public void AIPlayersAnswerEveryActivationUntilGameOver(PlayerType type)
        {
            // Both sides use the same AI type, and the logging callback drops every line it is
            // given.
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
            // The AI builds its team from the full canonical pitcher, batter and support lists, so
            // every choice comes from its own picking.
            var ai = AIPlayerControllerFactory.CreateInstance(type, TeamType.Home, TeamRole.Batting,
                Constants.CanonicalPitcherIdentifiers, Constants.CanonicalBatterIdentifiers, Constants.CanonicalSupportIdentifiers);

            // Each batter's field position comes from its card definition, not from the team
            // model.
            var positions = ai.Team.Batters.Select(b => DefinitionCache.GetBatterCardDefinition(b.Identifier).Position).ToList();
            var infield = positions.Where(p => Constants.InfieldPositions.Contains(p)).ToList();
            var outfield = positions.Where(p => Constants.OutfieldPositions.Contains(p)).ToList();
            Assert.Equal(Constants.NumberOfBattersInAGame, positions.Count);
            // Named infield and outfield positions must not repeat; if two batters shared one, the
            // distinct count would fall below the total.
            Assert.Equal(infield.Count + outfield.Count, infield.Concat(outfield).Distinct().Count());
            // Batters whose position is the general Infield take an infield place, so named
            // infielders plus these may not exceed the infield places; the next check does the
            // same for the outfield.
            Assert.True(infield.Count + positions.Count(p => p == Position.Infield) <= Constants.InfieldPositions.Length);
            Assert.True(outfield.Count + positions.Count(p => p == Position.Outfield) <= Constants.OutfieldPositions.Length);
            var pitchers = ai.Team.Pitchers.Select(p => DefinitionCache.GetPitcherCardDefinition(p.Identifier).Position).ToList();
            // Two pitchers, in order: the first may not be a relief pitcher and the second may not
            // be a starting pitcher.
            Assert.Equal(2, pitchers.Count);
            Assert.NotEqual(Position.ReliefPitcher, pitchers[0]);
            Assert.NotEqual(Position.StartingPitcher, pitchers[1]);
        }

        [Fact]
        public void WildcardBattersThatFillTheOpenPositionsLeaveNoneToChoose()
        {
            // Five infielders and one outfielder leave two places, which the two utility batters take.
            var chosen = new[] { "DanMartini", "HannahCait", "AnvilMcIver", "WhitneyWorldwise", "MullyNomah", "EthanRoberto", "TutorialBatter", "TutorialBatter" };

            // With no open places left, the list offered for the next pick is empty.
            Assert.Empty(Game.GenerateListOfSelectableBatters(Constants.CanonicalBatterIdentifiers, chosen));
        }

        /// <summary>
        /// A game of the demo lineup led off by the given batter, run until both sides choose pitch
        /// tokens: the batter and the starting pitcher are up and no die is rolled yet.
        /// </summary>
        private static GameController AtFirstPitch(string firstBatter)
        {
            // Both sides are Upper Deck AIs; the given batter leads off five fixed batters, with
            // fixed pitchers and supports.
            var game = new Game(new[] { "HurricanePatriss", "KidoHiro" },
                new[] { firstBatter, "WhitneyWorldwise", "DanMartini", "MullyNomah", "AnvilMcIver", "EthanRoberto" },
                new Dictionary<TeamType, string> { { TeamType.Home, "DiceDixon" }, { TeamType.Away, "DocMullins" } },
                PlayerType.UpperDeckAI, PlayerType.UpperDeckAI, true, 1);
            var gameController = new GameController(game);
            gameController.StartGame(false);
            // EnterNextState is called one step at a time, and stopping at the first waiting
            // activation leaves the dice unrolled for the tests to set.
            while (!gameController.CurrentActivations.Any())
            {
                gameController.EnterNextState();
            }
            return gameController;
        }

        private static UpperDeckAIPlayerController UpperDeckAI(GameController gameController, TeamType teamType)
        {
            // The cast throws if the factory returns another controller type, so a test fails at
            // once rather than scoring with a different AI.
            return (UpperDeckAIPlayerController)AIPlayerControllerFactory.CreateInstance(PlayerType.UpperDeckAI, gameController, teamType, 1);
        }

        [Fact]
        public void BattingScoresScoreTheGivenSwingAgainstThePitch()
        {
            var batter = UpperDeckAI(AtFirstPitch("KerryRumble"), TeamType.Home);

            // A swing of 5 against {S}3 is contact, not the foul a swing equal to the control gives.
            BattingScore score = Assert.Single(batter.GenerateBattingScores(PitchType.Strike, 3, 5, 5, Enumerable.Empty<AbilityActivation>()));
            // Comparing a tuple checks the swing value and the result together.
            Assert.Equal((5, PitchResult.Contact), (score.SwingValue, score.PitchResult));
        }

        [Fact]
        public void PitchersContactValueIsTheBattersNegatedForTheSameSwingWithSupportOnce()
        {
            // Home's Dice Dixon gives +1 speed on contact with a swing of 2 or 3; Kerry Rumble
            // has nothing of its own that changes contact.
            var gameController = AtFirstPitch("KerryRumble");
            var game = gameController.Game;
            // The dice are set by hand to a strike with control 1 and a swing of 2, which meets
            // Dice Dixon's condition, so support takes part in the contact value.
            game.PitchDie.SetValue(PitchType.Strike, true);
            game.ControlDie.SetValue(1, true);
            game.SwingDie.SetValue(2, true);
            var pitcher = UpperDeckAI(gameController, TeamType.Away);

            // Scoring from either side must agree up to sign; support counted twice, or on one
            // side only, would break the equality.
            Assert.Equal(-pitcher.ContactValue(TeamRole.Batting), pitcher.ContactValue(TeamRole.Pitching));
            // A given swing of 5 is scored, not the 2 on the die.
            Assert.Equal(-pitcher.ContactValue(TeamRole.Batting, swingValue: 5), pitcher.ContactValue(TeamRole.Pitching, swingValue: 5));
        }

        [Fact]
        public void BatterRollEstimateSpendsTheBattersAbilityUsesNotThePitchers()
        {
            var gameController = AtFirstPitch("KerryRumble");
            gameController.Game.PitchDie.SetValue(PitchType.Strike, true);
            gameController.Game.ControlDie.SetValue(4, true);
            var batter = UpperDeckAI(gameController, TeamType.Home);
            // Baseline estimate with the control die at 4 and no ability uses given to either
            // card.
            float withoutUses = batter.GenerateBatterRollDiceScore();

            // A use of the pitcher's Red must not change the batter's estimate.
            gameController.SetAbilityCount(gameController.ActivePitcherCardController, AbilityType.Red, 1);
            Assert.Equal(withoutUses, batter.GenerateBatterRollDiceScore());
            // Kerry Rumble's Red adjusts the swing by 1.
            gameController.SetAbilityCount(gameController.ActiveBatterCardController, AbilityType.Red, 1);
            // Only a use the batter's own card can spend may raise it.
            Assert.True(batter.GenerateBatterRollDiceScore() > withoutUses);
        }
    }
}
