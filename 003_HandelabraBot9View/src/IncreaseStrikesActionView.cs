/*
 * Refreshes the HUD's ball and strike count from the current game state, then finishes the action
 * immediately.
 */
namespace Handelabra.Bot9.View
{
    public class IncreaseStrikesActionView : GameActionView
    {
        public HUDPanel HUDPanel;

        #region Overrides of GameActionView
        public override void DidPerformAction(Engine.Controller.GameAction action)
        {
            HUDPanel.UpdateCount(action.GameController.Game.Balls, action.GameController.Game.Strikes);

            FinishProcessingGameAction(action);
        }
        #endregion
    }
}
