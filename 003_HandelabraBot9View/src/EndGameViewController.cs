/*
 * Runs the end-of-game screen. Start takes the finished game and its result from
 * EndGameDataContainer, or builds and ends a sample game when there is no container. It then fills
 * the score sheet and result label, records the game socially once per container and composes the
 * share text. The buttons call the public handlers. In an invite-mode multiplayer room,
 * PlayAgainClicked only sets the local "pa" player property. Update reads both players' "pa" flags
 * each frame, shows them on the home and away images, and pushes the NewGame view once both are
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using System.Linq;

namespace Handelabra.Bot9.View
{
    public class EndGameViewController : MonoBehaviour
    {
        public ScoreSheetPanel ScoreSheetPanel;
        public Text EndingResultLabel;
        public NativeShare ScreenshotPanel;
        public Button PlayAgainButton;
        public Image PlayAgainHomeImage;
        public Image PlayAgainAwayImage;

        /// <summary>
        /// Set in Start and used as the message when sharing, so ShareClicked depends on Start
        /// having run.
        /// </summary>
        private string _sharingText;
        
        private void Start()
        {
            GameController gameController;
            EndingResult result;

            EndGameDataContainer container = EndGameDataContainer.Instance;
            // With no container the sample game is ended as a home win, and nothing is recorded
            // socially because the social step below needs a container.
            if(container == null)
            {
                // For developing, just make and end a game.
                string[] teams = new string[] { "RobbieTruman", "DanMartini", "WhitneyWorldwise", "PeteRSchmidt", "VerheerendStaab", "MullyNomah" };
                string[] batters = new string[] { "HurricanePatriss", "KidoHiro" };

                Dictionary<TeamType, string> controllingPlayers = new Dictionary<TeamType, string>() {
                    { TeamType.Away, "DiceDixon" },
                    { TeamType.Home, "DocMullins" },
                };

                Game game = new Game(batters, teams, controllingPlayers, PlayerType.SimpleAI, PlayerType.Local);
                gameController = new GameController(game);
                result = EndingResult.HomeWins;
                gameController.GameOver(result);
            }
            else
            {
                gameController = container.GameController;
                result = container.EndingResult;
            }
            
            ScoreSheetPanel.ConfigureWithGameController(gameController);
            
            // AwayWins is shown as the visiting team and any other result as the home team.
            string endingResultString = (result == EndingResult.AwayWins ? "Visiting Team" : "Home Team");
            EndingResultLabel.text = endingResultString;
            
            MusicHelper.EnsureMusicIsPlaying("EndGame");

            // The SocialRecorded flag lives on the container, so showing this screen again for the
            // same game does not record it a second time.
            if(container != null && !container.SocialRecorded)
            {
                container.SocialRecorded = true;
                SocialHelper.RecordEndGame(gameController);
            }

            if(gameController.WinningTeam.IsLocalPlayer && !gameController.LosingTeam.IsLocalPlayer)
            {
                _sharingText = string.Format("I won as the {0} in the Bottom of the 9th! #bot9game", endingResultString);
            }
            else if(!gameController.WinningTeam.IsLocalPlayer && gameController.LosingTeam.IsLocalPlayer)
            {
                string oppEndingResultString = (result == EndingResult.HomeWins ? "Visiting Team" : "Home Team");
                _sharingText = string.Format("I lost as the {0} in the Bottom of the 9th... #bot9game", oppEndingResultString);
            }
            else
            {
                _sharingText = string.Format("The {0} won in the Bottom of the 9th! #bot9game", endingResultString);
            }

            // Only the room master of an invite room writes the room properties "os" and "rs";
            // "rs" gets the current UTC file time cast to int.
            if(MultiplayerManager.IsInRoom && MultiplayerManager.IsInviteMode && MultiplayerManager.IsRoomMaster)
            {
                MultiplayerManager.SetRoomProperty("os", false);
                MultiplayerManager.SetRoomProperty("rs", (int)DateTime.Now.ToFileTimeUtc());
            }
        }

        private void Update()
        {
            if(MultiplayerManager.IsInRoom && MultiplayerManager.IsInviteMode)
            {
                ExitGames.Client.Photon.LoadBalancing.Player oppPlayer = MultiplayerManager.OpponentPlayer;
                // Without an opponent in the room, play again is disabled and the flag images are
                // left as they were.
                if(oppPlayer == null)
                {
                    PlayAgainButton.interactable = false;
                    return;
                }

                PlayAgainButton.interactable = true;

                bool local = MultiplayerManager.GetPlayerProperty<bool>("pa");
                bool opp = MultiplayerManager.GetPlayerProperty<bool>("pa", oppPlayer);

                // The local player takes the side the opponent does not have. An opponent on Away
                // puts the local flag on the home image; any other value, including null, puts it
                // on the away image.
                TeamType? oppTeam = oppPlayer.GetTeamType();
                if(oppTeam == TeamType.Away)
                {
                    PlayAgainAwayImage.gameObject.SetActive(opp);
                    PlayAgainHomeImage.gameObject.SetActive(local);
                }
                else
                {
                    PlayAgainAwayImage.gameObject.SetActive(local);
                    PlayAgainHomeImage.gameObject.SetActive(opp);
                }

                // Both flags set means both players asked to play again, so the local properties
                // are reset and the NewGame view is pushed.
                if(local && opp)
                {
                    MultiplayerManager.ResetLocalPlayerProperties();
                    MenuController.PushViewController("NewGame");
                }
            }
        }

        public void MainMenuClicked()
        {
            // The container is destroyed before leaving, so this game's end data goes with this
            // screen. A room connection is closed first when there is one.
            Destroy(EndGameDataContainer.Instance.gameObject);
            if(MultiplayerManager.IsInRoom)
            {
                MultiplayerManager.Instance.Client.Disconnect();
            }
            MenuController.PopToRootViewController();
        }

        public void ShareClicked()
        {
            // The screenshot panel is active only while sharing runs; ShareScreenshot turns it off
            // after the share coroutine ends.
            ScreenshotPanel.gameObject.SetActive(true);
            StartCoroutine(ShareScreenshot());
        }

        private IEnumerator ShareScreenshot()
        {
            string subject = "Screenshot from Bottom of the 9th";
            string title = "Share Screenshot";
            AnalyticsHelper.LogShareScreenshot(AnalyticsHelper.ScreenshotContext.EndGame);
            yield return StartCoroutine(ScreenshotPanel.ShareScreenshotWithText(_sharingText, subject, title));
            ScreenshotPanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Casual and ranked games leave the room: the mode is saved as an int under
        /// "MultiplayerPlayAgain" and the menu returns to its root. Friend games keep the room and
        /// only set "pa", and Update starts the new game when the opponent's flag is also set.
        /// Outside a room it goes straight to NewGame.
        /// </summary>
        public void PlayAgainClicked()
        {
            if(MultiplayerManager.IsInRoom)
            {
                switch(MultiplayerManager.Mode)
                {
                    case MultiplayerManager.MultiplayerMode.Casual:
                    case MultiplayerManager.MultiplayerMode.Ranked:
                        Destroy(EndGameDataContainer.Instance.gameObject);
                        PlayerPrefs.SetInt("MultiplayerPlayAgain", (int)MultiplayerManager.Mode);
                        MultiplayerManager.DisconnectAndDestroy();
                        MenuController.PopToRootViewController();
                        break;
                    case MultiplayerManager.MultiplayerMode.InviteFriend:
                    case MultiplayerManager.MultiplayerMode.JoinFriend:
                        MultiplayerManager.SetPlayerProperty("pa", true);
                        break;
                }
            }
            else
            {
                MenuController.PushViewController("NewGame");
            }
        }
    }
}
