/*
 * Shows the new pitcher and refreshes the fatigue panel for them. When the change comes from an
 * ejection, a notification appears first and the panel updates wait until it is dismissed. All
 * other reasons update the panels and finish at once.
 */
using System;
using Handelabra.Bot9.Engine.Controller;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    using Engine.Model;

    public class ChangePitcherActionView : GameActionView
    {
        public ActivePlayersPanel ActivePlayersPanel;

        public FatiguePanel FatiguePanel;

        public NotificationPanel NotificationPanel;

        public DiceBox DiceBox;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            Debug.LogFormat("ChangePitcherActionView DidPerformAction: {0}", action);

            var cpa = action as ChangePitcherAction;

            var p = cpa.NextPitcher.PitcherCard;

            // Panel updates and finishing are bundled in one delegate, so both paths run them the
            // same way and finish the action exactly once.
            Action completeAction = delegate
                {
                    ActivePlayersPanel.ConfigurePitcher(cpa.NextPitcher, false);
                    FatiguePanel.UpdateFromGame(cpa.GameController.Game, true);
                    FinishProcessingGameAction(action);
                };

            if (cpa.ChangePitcherReason == ChangePitcherReason.PitcherEjected)
            {
                // The message names the previous pitcher, who stays displayed until completeAction
                // configures the next one.
                var message = string.Format("{0} was ejected from the game!", cpa.PreviousPitcher.Card.Title);

                NotificationPanel.ShowNotification("Pitcher ejected!", message, null, false, completeAction);
            }
            else
            {
                completeAction();
            }
        }
        #endregion
    }
}
