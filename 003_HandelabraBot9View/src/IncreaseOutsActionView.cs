/*
 * Announces an out once the game background allows play. It refreshes the HUD and, for some out
 * reasons, plays a sound and shows an "Out!" notification. The action finishes from that
 * notification's callback or, when there is nothing to show, straight away. DidPerformAction only
 * starts the coroutine, so completion always comes later.
 */
using System.Collections;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
    using Engine.Model;
    using UnityEngine;

    public class IncreaseOutsActionView : GameActionView
    {
        public HUDPanel HUDPanel;

        public NotificationPanel NotificationPanel;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            Debug.LogFormat("IncreaseOutsActionView: {0}", action);

            var ioa = action as IncreaseOutsAction;

            StartCoroutine(ShowResultWhenBackgroundFinished(ioa));
        }
        #endregion

        private IEnumerator ShowResultWhenBackgroundFinished(IncreaseOutsAction ira)
        {
            // The first yield delays the check by at least one frame, even if the background
            // already allows play.
            yield return null;
            while (!GameBackgroundBase.Instance.CanGameProceed())
            {
                yield return null;
            }

            HUDPanel.UpdateFromGame(ira.GameController.Game);

            // The player named is the runner put out when RunnerOut is set, otherwise the active
            // batter. For example, a strikeout with no RunnerOut names the batter.
            var playerName = ira.RunnerOut == null ? ira.GameController.Game.ActiveBatter.Title : ira.RunnerOut.Title;

            string reason = null;
            string sound = null;

            // RunnerOut and FieldingOut show nothing. An unlisted reason gets the default text but
            // no sound.
            switch (ira.OutReason)
            {
                case OutReason.ThreeStrikes:
                    reason = string.Format("{0} struck out!", playerName);
                    sound = "Contact - Out Ending";
                    break;
                case OutReason.RunnerOut:
                    break;
                case OutReason.HomeRunCaught:
                    reason = string.Format("{0}'s fly ball was caught on the wall!", playerName);
                    sound = "Contact - Out Ending";
                    break;
                case OutReason.FieldingOut:
                    break;
                default:
                    reason = string.Format("{0} is out for an unknown reason!", playerName);
                    break;
            }

            if (sound != null)
            {
                EffectsHelper.PlayEffect(sound, false);
            }

            // Each path calls FinishProcessingGameAction exactly once.
            if (reason != null)
            {
                NotificationPanel.ShowNotification("Out!", reason, null, false, () =>
                {
                    FinishProcessingGameAction(ira);
                });
            }
            else
            {
                FinishProcessingGameAction(ira);
            }
        }
    }
}
