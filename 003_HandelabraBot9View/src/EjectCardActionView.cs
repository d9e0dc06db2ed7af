/*
 * Plays the umpire's ejection sound and announces which card is ejected, finishing the action only
 * after the notification is dismissed.
 */
namespace Handelabra.Bot9.View
{
    using Engine.Controller;
    using UnityEngine;

    public class EjectCardActionView : GameActionView
    {
        public NotificationPanel NotificationPanel;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            var eca = action as EjectCardAction;
            EffectsHelper.PlayUmpireEffect("Ejected");

            // The title comes from the card controller being ejected, for example "{Title} is
            // ejected from the game!".
            var message = string.Format("{0} is ejected from the game!", eca.CardControllerToEject.Title);

            NotificationPanel.ShowNotification("Ejected!", message, null, false, () =>
            {
                FinishProcessingGameAction(action);
            });
        }
        #endregion
    }
}
