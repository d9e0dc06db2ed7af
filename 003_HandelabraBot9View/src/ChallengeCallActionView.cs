/*
 * Announces the outcome of a challenged call and finishes the action only when the notification is
 * dismissed. A reversed call also plays an umpire sound and a crowd boo.
 */
namespace Handelabra.Bot9.View
{
    using Engine.Controller;
    using Engine.Model;

    public class ChallengeCallActionView : GameActionView
    {
        public NotificationPanel NotificationPanel;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            ChallengeCallAction cca = action as ChallengeCallAction;

            string reason = null;
            string sound = null;

            switch (cca.ChallengeCallResult)
            {
                case ChallengeCallResult.CallReversed:
                    reason = "The call is reversed!";
                    // After a reversal the umpire says "Safe" when the team now winning the run is
                    // batting, and "Out" otherwise.
                    sound = cca.NewRunWinningTeam.IsBatting ? "Safe" : "Out";
                    EffectsHelper.PlayEffect("crowd_boo", true, 1, 0.8f);
                    break;
                case ChallengeCallResult.CallStands:
                    reason = "The call stands.";
                    break;
            }

            if (sound != null)
            {
                EffectsHelper.PlayUmpireEffect(sound);
            }

            // The notification is shown for every result. For a result other than the two handled
            // above, reason and sound stay null.
            NotificationPanel.ShowNotification("Challenge Result", reason, null, false, () =>
            {
                FinishProcessingGameAction(action);
            });
        }
        #endregion
    }
}
