/*
 * Wraps up a finished game. It logs analytics, stores the game for statistics, clears the continue
 * save and updates ranking when in a multiplayer room. It then switches the UI to game-over mode.
 * A coroutine waits for the background to allow play, then shows a final notification whose
 * callback opens the EndGame screen. This view never calls FinishProcessingGameAction; control
 * moves to the end-game screen instead.
 */
using System.Collections;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
    using Engine.Model;
    using UnityEngine;

    public class GameOverActionView : GameActionView
    {
        public NotificationPanel NotificationPanel;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            GameOverAction goa = action as GameOverAction;
            Debug.LogFormat("Game over: {0}", action);

            AnalyticsHelper.LogGameOver(action.GameController.Game, goa.EndingResult);

            GameSerializer.SaveForFutureStatistics(action.GameController.Game);

            // The continue save is removed only after the statistics copy has been written.
            GameSerializer.RemoveContinue();

			if (MultiplayerManager.IsInRoom)
			{
                // The local player counts as the winner when its team type equals the winning
                // team's type.
                bool localTeamIsWinner = MultiplayerManager.LocalPlayer.GetTeamType() == action.GameController.WinningTeam.TeamType;
                RankingHelper.UpdateScoreFromCurrentGame(localTeamIsWinner);
			}

            GameViewController.ConfigureUIForGameOver();
            StartCoroutine(WaitForBackgroundToFinish(goa));
        }
        #endregion

        private IEnumerator WaitForBackgroundToFinish(GameOverAction goa)
        {
            while (!GameBackgroundBase.Instance.CanGameProceed())
            {
                yield return null;
            }

            EffectsHelper.PlayEffect("game_over");

            // Any result other than AwayWins is shown as a home win.
            var description = goa.EndingResult == EndingResult.AwayWins ? "The visiting team is sure to win in extra innings..." : "The home team wins!";

            NotificationPanel.ShowNotification("Game Over!", description, null, true, () =>
            {
                // The end-game data carries the controller and the ending result to the EndGame
                // screen pushed next.
                var endGame = EndGameDataContainer.CreateInstance(true);
                
                endGame.GameController = goa.GameController;
                endGame.EndingResult = goa.EndingResult;

                MenuController.PushViewController("EndGame");
            });

            yield break;
        }
    }
}
