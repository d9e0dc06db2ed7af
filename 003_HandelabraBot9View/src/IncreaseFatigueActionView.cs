/*
 * Redraws the fatigue panel from the active pitcher's location and direction fatigue after an
 * increase, finishing the action at once.
 */
using Handelabra.Bot9.Engine.Controller;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    using Engine.Model;

    public class IncreaseFatigueActionView : GameActionView
    {
        public FatiguePanel FatiguePanel;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            var ifa = action as IncreaseFatigueAction;

            Debug.Log("IncreaseFatigueActionView.DidPerformAction: " + ifa);

            // The pitcher's totals are read from the game rather than from the action, so the
            // panel shows the game's current values.
            FatiguePanel.UpdateFatigue(ifa.GameController.Game.ActivePitcher.LocationFatigue,
                                       ifa.GameController.Game.ActivePitcher.DirectionFatigue, true);

            FinishProcessingGameAction(action);
        }
        #endregion
    }
}
