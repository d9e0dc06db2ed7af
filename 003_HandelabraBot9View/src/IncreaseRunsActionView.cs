/*
 * Updates the scoreboard from the game's away and home scores and finishes the action immediately.
 */
using Handelabra.Bot9.Engine.Controller;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    using Engine.Model;

    public class IncreaseRunsActionView : GameActionView
    {
        public HUDPanel HUDPanel;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            Debug.LogFormat("IncreaseRunsActionView: {0}", action);

            // Both scores are read from the game as it now stands, not from the action.
            HUDPanel.UpdateScore(action.GameController.Game.AwayScore, action.GameController.Game.HomeScore);

            FinishProcessingGameAction(action);
        }
        #endregion
    }
}
