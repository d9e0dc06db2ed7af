/*
 * Redraws the whole HUD from the game after a runner is removed, then finishes the action at once.
 */
namespace Handelabra.Bot9.View
{
    using Engine.Controller;
    using Engine.Model;
    using UnityEngine;

    public class RemoveRunnerActionView : GameActionView
    {
        public HUDPanel HUDPanel;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            var game = action.GameController.Game;
            
            HUDPanel.UpdateFromGame(game);

            FinishProcessingGameAction(action);
        }
        #endregion
    }
}
