/*
 * Shows the next batter in the active players panel and finishes the action at once.
 */
namespace Handelabra.Bot9.View
{
    using Engine.Controller;
    using UnityEngine;

    public class ChangeBatterActionView : GameActionView
    {
        public ActivePlayersPanel ActivePlayersPanel;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            Debug.LogFormat("ChangeBatterActionView DidPerformAction: {0}", action);

            var cba = action as ChangeBatterAction;

            // The card is resolved through the game controller and cast with as, so a controller
            // that is not a BatterCardController becomes null here.
            var batterController = cba.GameController.FindPlayerCardController(cba.NextBatter) as BatterCardController;
            ActivePlayersPanel.ConfigureBatter(batterController, false);
            FinishProcessingGameAction(action);
        }
        #endregion
    }
}
