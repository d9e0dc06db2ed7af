/*
 * Keeps the heads-up display of count, outs, base runners, score and team names in step with the
 * game, and opens the menu and teams panels. UpdateFromGame reads the Game model and fans out to
 * the smaller update methods, each of which only rewrites labels or toggles images. Team names
 * come from the multiplayer room once, at start.
 */
using UnityEngine;
using UnityEngine.UI;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public class HUDPanel : MonoBehaviour
    {
        public GameViewController GameViewController;

        public Text CountLabel;
        public Text OutsLabel;
        public Image FirstBaseImage;
        public Image SecondBaseImage;
        public Image ThirdBaseImage;

        public Text HomeNameLabel;
        public Text AwayNameLabel;
        public Text HomeScoreLabel;
        public Text AwayScoreLabel;

        public TeamsPanel TeamsPanel;
        public MenuPanel MenuPanel;

        // Use this for initialization
        void Start()
        {
            if (MultiplayerManager.IsInRoom)
            {
                var homeName = MultiplayerManager.HomeTeamNickname;
                var awayName = MultiplayerManager.AwayTeamNickname;
                // Both nicknames must be present; otherwise each label keeps the text it already
                // had, so the names are never half-replaced.
                if (homeName != null && awayName != null)
                {
                    HomeNameLabel.text = homeName;
                    AwayNameLabel.text = awayName;
                }
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void UpdateFromGame(Game game)
        {
            // Count and base runners
            UpdateCount(game.Balls, game.Strikes);
            UpdateOuts(game.Outs);
            UpdateRunners(game.FirstBaseRunner, game.SecondBaseRunner, game.ThirdBaseRunner);
            UpdateScore(game.AwayScore, game.HomeScore);
        }

        public void UpdateCount(int balls, int strikes)
        {
            // Balls come first, so 2 balls and 1 strike read "2-1".
            CountLabel.text = string.Format("{0}-{1}", balls, strikes);
        }

        public void UpdateOuts(int outs)
        {
            OutsLabel.text = string.Format("{0} OUT", outs);
        }

        public void UpdateRunners(BatterCard atFirst, BatterCard atSecond, BatterCard atThird)
        {
            UpdateBase(FirstBaseImage, atFirst);
            UpdateBase(SecondBaseImage, atSecond);
            UpdateBase(ThirdBaseImage, atThird);
        }

        /// <summary>
        /// The parameters run away then home, matching the argument order in UpdateFromGame.
        /// </summary>
        public void UpdateScore(int away, int home)
        {
            HomeScoreLabel.text = home.ToString();
            AwayScoreLabel.text = away.ToString();
        }

        public void MenuClicked()
        {
            MenuPanel.gameObject.SetActive(true);
        }

        public void TeamsClicked()
        {
            // The teams panel is activated first and then filled from the current GameController.
            TeamsPanel.gameObject.SetActive(true);
            TeamsPanel.UpdateFromGameController(GameViewController.GameController);
        }

        private void UpdateBase(Image baseImage, BatterCard runner)
        {
            // Each base image is visible only while a runner occupies that base; a null card hides
            // it.
            var runnerOnBase = runner != null;
            baseImage.gameObject.SetActive(runnerOnBase);
        }
    }
}
