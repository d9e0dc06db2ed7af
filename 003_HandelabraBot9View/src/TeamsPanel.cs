/*
 * Shows the matchup label and the score sheet, and shares a screenshot. In a multiplayer room
 * Start writes "away at home" from the room's nicknames when both are known; otherwise the label
 * keeps its current text. UpdateFromGameController passes the game state on to the score sheet.
 * ShareClicked shows the screenshot panel, logs the share and hides the panel once the share
 * coroutine finishes.
 */
using System.Collections;
using Handelabra.Bot9.Engine.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class TeamsPanel : MonoBehaviour
    {
        // Reference
        public ScoreSheetPanel ScoreSheetPanel;
        public Text TeamsLabel;
        public NativeShare ScreenshotPanel;

        void Start()
        {
            if (MultiplayerManager.IsInRoom) {
                string homeTeamNickname = MultiplayerManager.HomeTeamNickname;
                string awayTeamNickname = MultiplayerManager.AwayTeamNickname;
                if (homeTeamNickname != null && awayTeamNickname != null)
                {
                    TeamsLabel.text = string.Format("{0} at {1}", awayTeamNickname, homeTeamNickname);
                }
            }
        }

        void Update()
        {
        }

        public void UpdateFromGameController(GameController gc)
        {
            ScoreSheetPanel.UpdateFromGameController(gc);
        }

        public void ShareClicked()
        {
            ScreenshotPanel.gameObject.SetActive(true);
            StartCoroutine(ShareScreenshot());
        }

        /// <summary>
        /// The screenshot panel stays active for the whole share and is hidden only after
        /// ShareScreenshotWithText finishes.
        /// </summary>
        private IEnumerator ShareScreenshot()
        {
            string text = "I'm playing Bottom of the 9th! #bot9game";
            string subject = "Screenshot from Bottom of the 9th";
            string title = "Share Screenshot";
            AnalyticsHelper.LogShareScreenshot(AnalyticsHelper.ScreenshotContext.TeamsPanel);
            yield return StartCoroutine(ScreenshotPanel.ShareScreenshotWithText(text, subject, title));
            ScreenshotPanel.gameObject.SetActive(false);
        }
    }
}
