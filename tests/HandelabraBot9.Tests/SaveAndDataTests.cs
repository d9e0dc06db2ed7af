/*
 * Builds games from NewGameDataContainer team setups and plays them to the end with Match.Play,
 * without a scene. Tutorial and help files are read as text from the Data folder beside the test
 * assembly, through AppContext.BaseDirectory. The continue slot in GameSerializer is shared, so
 * the save test clears it before saving and after loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Example;
using Handelabra.Bot9.View;
using UnityEngine;
using Xunit;

namespace HandelabraBot9.Tests
{
    /// <summary>
    /// The View's scene-free jobs: save and continue (GameSerializer), the new-game setup (NewGameDataContainer),
    /// and the tutorial and help data files in 003_HandelabraBot9View/Data.
    /// </summary>
    public class SaveAndDataTests
    {
        [Fact]
        public void GameSavedInProgressContinuesToItsEnd()
        {
            var container = NewGameDataContainer.CreateInstance();
            container.ConfigureForDemo(TeamRole.Batting);
            // The player's side is played by an AI here.
            container.HomeTeamSetup.PlayerType = PlayerType.UpperDeckAI;
            var game = new Game(container.HomeTeamSetup.CreateOrGetTeam(), container.AwayTeamSetup.CreateOrGetTeam(), true, 3);
            Game loaded = null;
            int actions = 0;
            // Because of the short-circuit &&, actions only counts callbacks made while the state
            // is ChoosePitchTokens. The save therefore happens on the tenth such callback, not on
            // the tenth callback overall.
            Match.Play(game, false, line =>
            {
                // Saved while the tokens of a later pitch are chosen, as the game screen saves after a state change.
                if (game.State.StateType == StateType.ChoosePitchTokens && ++actions == 10)
                {
                    // Clearing first means HasContinue can only be true because of the save on the
                    // next line, not because of a file left by an earlier run.
                    GameSerializer.RemoveContinue();
                    Assert.True(GameSerializer.SaveForContinue(game));
                    Assert.True(GameSerializer.HasContinue());
                    loaded = GameSerializer.LoadContinue();
                    // Removing the continue right after loading leaves no saved game for other
                    // tests, and HasContinue going false checks that the removal worked.
                    GameSerializer.RemoveContinue();
                    Assert.False(GameSerializer.HasContinue());
                    Assert.Equal(game.Journal.Entries.Count(), loaded.Journal.Entries.Count());
                    // The dice's random generator goes on from where it was saved.
                    Assert.Equal(game.RNG.Next(), loaded.RNG.Next());
                }
            });

            // A null LastLoadGameException shows that LoadContinue met no error while it rebuilt
            // the game.
            Assert.Null(GameSerializer.LastLoadGameException);
            // loaded is set only inside the callback. If play ended before a tenth
            // ChoosePitchTokens callback, it stays null and this line fails.
            Assert.Equal(StateType.ChoosePitchTokens, loaded.State.StateType);
            Assert.True(Match.Play(loaded, true, line => { }).IsGameOver);
        }

        [Fact]
        public void BattingTutorialSetupPlaysAgainstTheTutorialAI()
        {
            var container = NewGameDataContainer.CreateInstance();
            container.ConfigureForTutorial(TeamRole.Batting);
            container.HomeTeamSetup.PlayerType = PlayerType.SimpleAI;
            // SetupGame plays tutorials with real-time contact, whose run rolls need the game screen; the
            // example's base-path variant is used here.
            var game = new Game(container.HomeTeamSetup.CreateOrGetTeam(), container.AwayTeamSetup.CreateOrGetTeam(), true, 11);

            // Only the home player type was overridden, so TutorialAI on the away side comes from
            // ConfigureForTutorial itself.
            Assert.Equal(PlayerType.TutorialAI, game.AwayTeam.PlayerType);
            Assert.True(Match.Play(game, false, line => { }).IsGameOver);
            // After the game is played out, the active pitcher is still the tutorial setup's
            // "TutorialPitcher".
            Assert.Equal("TutorialPitcher", game.ActivePitcher.Identifier);
        }

        [Theory]
        [InlineData("BattingTutorial.json", "TakeBall EarnWalk MakeContact CrushPitch MakeContactWithAbilities TakeBallWithAbilities MakeContactWithCorner GetFoul UseMVPAbility")]
        [InlineData("PitchingTutorial.json", "ThrowStrikeS ThrowStrikeB ThrowStrikeC StrikeOut ThrowStrikeWithAbilities GetFoul UseAcePitchAbility GainRelief")]
        public void TutorialDataLeadsThroughEveryGoalItsManagerChecks(string file, string managerGoals)
        {
            var data = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file)));
            var model = new TutorialDataModel(data.text);
            Assert.NotNull(model.EndPopup);
            Assert.NotNull(model.GetPopup(StateType.ChoosePitchTokens, "StateChangeAction"));

            // Accomplish the active goals one by one as TutorialManager.AccomplishGoal does, until none is left.
            var reached = new List<TutorialDataModel.Goal>();
            // A goal that has a child is replaced by that child, so a chain of three goals adds
            // three entries before it drops out. A goal with no child is removed, and the loop
            // ends once every chain is exhausted.
            while (model.ActiveGoals.Any())
            {
                TutorialGoal goal = model.ActiveGoals.First();
                goal.Accomplished = true;
                reached.Add(goal.Identifier);
                TutorialGoal childGoal = model.FindNextGoal(goal);
                if (childGoal == null)
                {
                    model.RemoveActiveGoal(goal);
                }
                else
                {
                    model.ReplaceActiveGoal(goal, childGoal);
                }
            }
            // Sorting both sides ignores the order in which goals were reached. A goal that is
            // reached twice, or a name that is never reached, still makes the sequences differ.
            Assert.Equal(managerGoals.Split(' ').OrderBy(g => g), reached.Select(g => g.ToString()).OrderBy(g => g));
        }

        [Fact]
        public void TutorialShowsAPopupForAPitchItReaches()
        {
            var model = new TutorialDataModel(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "BattingTutorial.json")));
            // The filters TutorialManager.HandleDidPerformGameAction passes for a ThrowPitchAction.
            TutorialPopup popup = model.GetPopup(null, "ThrowPitchAction", null, PitchType.Corner, PitchResult.Contact, null, null, null, null);
            Assert.NotNull(popup);
            Assert.Equal(PitchResult.Contact, popup.PitchResult);
        }

        [Fact]
        public void HelpDataHasEveryPageTheGameMenuAsksFor()
        {
            var errors = new List<string>();
            Application.LogCallback onLog = (text, stackTrace, type) =>
            {
                if (text.StartsWith("Could not find"))
                {
                    errors.Add(text);
                }
            };
            var go = new GameObject("HelpViewController");
            // Unity runs a component's Awake when the component is added to an active object.
            // Adding it while the object is inactive defers Awake until SetActive(true), which
            // comes after HelpDataFile has been assigned.
            go.SetActive(false);
            var help = go.AddComponent<HelpViewController>();
            help.HelpDataFile = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Help.json")));
            go.SetActive(true);

            // The handler is subscribed only after setup, so only page lookups can add errors. It
            // is removed before the assertion so it catches no logs from later code.
            Application.logMessageReceived += onLog;
            // MenuPanel.HelpClicked's section and pages.
            foreach (string page in new[] { "staredown", "staredown-fatigue", "pitch", "modifiers", "swing", "swing-outcomes", "run-realtime", "run-crush", "run-unopposed", "cleanup" })
            {
                help.ConfigureWithParameters("gameplay", page);
            }
            Application.logMessageReceived -= onLog;
            Assert.Empty(errors);
        }
    }
}
