/*
 * Drives the main menu's debug continue-from-URL through a real save file and stepped coroutines,
 * and checks back navigation on the screen history. xUnit builds a new instance for each test, so
 * each test gets fresh MenuController and MainMenu objects, which Dispose destroys again. The
 * Frames collection keeps these tests from running alongside the other tests in that collection.
 */
using System;
using System.IO;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace HandelabraBot9.Tests
{
    /// <summary>
    /// The main menu's debug continue from a URL: the button pressed, then frames stepped until the
    /// download has been handled. And back pressed on the menu's screen history.
    /// </summary>
    [Collection("Frames")]
    public class MainMenuTests : IDisposable
    {
        private readonly MenuController _menu = new GameObject("MenuController").AddComponent<MenuController>();
        private readonly MainMenuViewController _mainMenu = new GameObject("MainMenu").AddComponent<MainMenuViewController>();

        public MainMenuTests()
        {
            // The button handler reads the URL from this field and writes failures to this label,
            // so both must exist before it is pressed.
            _mainMenu.DebugURLInputField = new GameObject("DebugURL").AddComponent<InputField>();
            _mainMenu.DebugErrorLabel = new GameObject("DebugError").AddComponent<Text>();
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(_mainMenu.gameObject);
            UnityEngine.Object.Destroy(_menu.gameObject);
        }

        /// <summary>Saves a new game for continue and gives the saved file's bytes.</summary>
        private static (Game, byte[]) SaveNewGame()
        {
            var container = NewGameDataContainer.CreateInstance();
            container.ConfigureForDemo(TeamRole.Batting);
            var game = new Game(container.HomeTeamSetup.CreateOrGetTeam(), container.AwayTeamSetup.CreateOrGetTeam(), true, 3);
            // Any earlier continue file is removed first, so the bytes read back belong to this
            // game.
            GameSerializer.RemoveContinue();
            Assert.True(GameSerializer.SaveForContinue(game));
            return (game, File.ReadAllBytes(GameSerializer.GetSaveFilePath(GameConstants.ContinueFilename)));
        }

        private void PressDebugContinue(string path)
        {
            // A local path becomes a file URI, so the download reads the file from disk.
            _mainMenu.DebugURLInputField.text = new Uri(path).AbsoluteUri;
            _mainMenu.DebugContinueFromURLPressed();
            // Each step advances the running coroutines once; ten steps are given for the download
            // and its handling to finish.
            for (int frame = 0; frame < 10; frame++)
            {
                MonoBehaviour.StepCoroutines();
            }
        }

        [Fact]
        public void DebugContinueFromURLLoadsTheDownloadedGame()
        {
            (Game game, byte[] bytes) = SaveNewGame();
            string url = Path.Combine(Path.GetTempPath(), "DebugContinue.bin");
            File.WriteAllBytes(url, bytes);
            // With the continue file gone, it can only come back through the download.
            GameSerializer.RemoveContinue();

            PressDebugContinue(url);

            // Equal next numbers from both generators show that the loaded game carries the saved
            // game's random state.
            Assert.Equal(game.RNG.Next(), GameSerializer.LoadContinue().RNG.Next());
            Assert.Equal("Loading", MenuController.TopViewController);
            GameSerializer.RemoveContinue();
        }

        [Fact]
        public void DebugContinueFromMissingFileKeepsTheContinueFile()
        {
            (Game _, byte[] bytes) = SaveNewGame();

            PressDebugContinue(Path.Combine(Path.GetTempPath(), "NoSuchDebugContinue.bin"));

            Assert.StartsWith("Could not download file: ", _mainMenu.DebugErrorLabel.text);
            // A failed download must leave the existing continue file exactly as saved, byte for
            // byte.
            Assert.Equal(bytes, File.ReadAllBytes(GameSerializer.GetSaveFilePath(GameConstants.ContinueFilename)));
            GameSerializer.RemoveContinue();
        }

        [Fact]
        public void BackWithOneSceneInTheHistoryStaysOnIt()
        {
            MenuController.PushViewController("MainMenu");

            // Going back with only one screen in the history does not pop it.
            MenuController.GoBack();

            Assert.Equal("MainMenu", MenuController.TopViewController);
        }
    }
}
