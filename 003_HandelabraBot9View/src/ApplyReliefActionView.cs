/*
 * Redraws the fatigue panel from the active pitcher's current location and direction fatigue after
 * relief, then finishes the action straight away.
 */
namespace Handelabra.Bot9.View
{
    using Engine.Controller;
    using UnityEngine;

    public class ApplyReliefActionView : GameActionView
    {
        public FatiguePanel FatiguePanel;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            var ara = action as ApplyReliefAction;
            
            Debug.LogFormat("ApplyReliefActionView DidPerformAction: loc {0} dir {1}", ara.LocationRelief, ara.DirectionRelief);

            // The panel takes the pitcher's totals from the game, not the relief amounts on the
            // action, which are only logged.
            FatiguePanel.UpdateFatigue(ara.GameController.Game.ActivePitcher.LocationFatigue, ara.GameController.Game.ActivePitcher.DirectionFatigue, true);
            FinishProcessingGameAction(action);
        }
        #endregion
    }
}
