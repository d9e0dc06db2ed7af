/*
 * Runs over every value of the engine's Position and PlayerType enums, so a new engine value fails
 * here until the View gives it names. A caught home run is written into a game journal, turned
 * into BatterStats, and drawn by a BatterScoreBox whose labels and images are bare components.
 */
using System;
using System.Linq;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace HandelabraBot9.Tests
{
    public class ViewNamesTests
    {
        [Fact]
        public void EveryEnginePositionHasANameAndAnAbbreviation()
        {
            foreach (Position position in Enum.GetValues(typeof(Position)))
            {
                // The second argument true asks for the abbreviated form, and each position is
                // checked in both its full and abbreviated form.
                Assert.DoesNotContain("Unknown", GameConstants.GetPositionName(position));
                Assert.DoesNotContain("Unknown", GameConstants.GetPositionName(position, true));
            }
            // The shortstop's abbreviation "SS" pins one concrete value, beyond the absence of
            // "Unknown".
            Assert.Equal("SS", GameConstants.GetPositionName(Position.Shortstop, true));
        }

        [Fact]
        public void EveryEnginePlayerTypeHasAUiName()
        {
            foreach (PlayerType type in Enum.GetValues(typeof(PlayerType)))
            {
                Assert.True(GameConstants.PlayerTypeNames.ContainsKey(type), type.ToString());
            }
        }

        [Fact]
        public void CaughtHomeRunShowsAFlyOutInItsScoreBox()
        {
            var container = NewGameDataContainer.CreateInstance();
            container.ConfigureForTutorial(TeamRole.Batting);
            var game = new Game(container.HomeTeamSetup.CreateOrGetTeam(), container.AwayTeamSetup.CreateOrGetTeam());
            BatterCard batter = game.HomeTeam.Batters.First();
            game.Journal.RecordSetBatterJournalEntry(null, batter, null);
            game.Journal.RecordOutJournalEntry(OutReason.HomeRunCaught, batter, batter, null, null);
            BatterStats stats = game.Journal.GenerateBatterStats(batter);
            // In the stats, a caught home run counts as a fly ball out.
            Assert.Equal(AtBatResult.FlyBallOut, stats.AtBatResult);

            var box = new GameObject("BatterScoreBox").AddComponent<BatterScoreBox>();
            box.CenterLabel = new GameObject("Center").AddComponent<Text>();
            box.OutLabel = new GameObject("Out").AddComponent<Text>();
            box.DiamondImage = new GameObject("Diamond").AddComponent<Image>();
            box.HomeRunImage = new GameObject("HomeRun").AddComponent<Image>();
            // Empty arrays fill the indicator and base-label fields without creating any objects.
            // SafeIndicators and OutIndicators share the same empty array.
            box.SafeIndicators = box.OutIndicators = new Graphic[0];
            box.OnBaseLabels = new Text[0];
            box.UpdateScore(stats);
            // The only out recorded is this one, and its out label shows ①.
            Assert.Equal("F", box.CenterLabel.text);
            Assert.Equal("①", box.OutLabel.text);
        }
    }
}
