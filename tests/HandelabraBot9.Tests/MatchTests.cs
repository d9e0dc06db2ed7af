/*
 * Plays one whole match between an UpperDeckAI and a SimpleAI, collecting each output line, then
 * checks that the game ended, that winner, ending result and scores agree, and that the journal's
 * first pitch and run totals fit the final score.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Example;
using Xunit;

namespace HandelabraBot9.Tests
{
    public class MatchTests
    {
        [Fact]
        public void MatchReachesGameOverWithScoresTheJournalAgreesWith()
        {
            var lines = new List<string>();
            // lines.Add is the sink each output line is passed to.
            var gameController = Match.Play(1, PlayerType.UpperDeckAI, PlayerType.SimpleAI, lines.Add);
            var game = gameController.Game;

            Assert.True(gameController.IsGameOver);
            Assert.NotEmpty(lines);
            // The lineup bats in order from its first batter.
            Assert.Same(game.HomeTeam.Batters.First(), game.Journal.FindThrowPitchEntriesWhere(e => true).First().BatterCard);
            // Any ending result other than HomeWins counts as an away win here.
            var winner = gameController.GameOverEndingResult == EndingResult.HomeWins ? game.HomeTeam : game.AwayTeam;
            Assert.Same(winner, gameController.WinningTeam);
            Assert.Equal(gameController.GameOverEndingResult == EndingResult.HomeWins, game.HomeScore > game.AwayScore);
            int runsScored = game.Journal.FindAdvanceRunnersEntriesWhere(e => true).Sum(e => e.NumberOfRunsScored);
            // Both sides start with the same runs; only the home (batting) side scores after that.
            Assert.Equal(game.HomeScore - game.AwayScore, runsScored);
        }
    }
}
