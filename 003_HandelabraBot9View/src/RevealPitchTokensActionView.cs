/*
 * Plays the pitch-token reveal. When both teams are local players, it first shows the your-turn
 * panel and waits for it to close. It then shows and configures the staredown result panel and
 * runs its animation. The animation's callback hides the panel and finishes the action.
 */
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
    using System.Collections;
    using Engine.Model;
    using UnityEngine;

    public class RevealPitchTokensActionView : GameActionView
    {
        public PitchTokenSelector PitchTokenSelector;

        public ActivePlayersPanel ActivePlayersPanel;

        public StaredownResultPanel StaredownResultPanel;

        public YourTurnPanel YourTurnPanel;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            var rpta = action as RevealPitchTokensAction;
            StartCoroutine(ShowAction(rpta));
        }
        #endregion

        private IEnumerator ShowAction(RevealPitchTokensAction rpta)
        {
            // The hand-off panel appears only when both the away and home teams are local.
            // Otherwise the reveal starts at once.
            if (rpta.GameController.Game.AwayTeam.IsLocalPlayer && rpta.GameController.Game.HomeTeam.IsLocalPlayer)
            {
                YourTurnPanel.gameObject.SetActive(true);
                YourTurnPanel.ConfigureWithRevealPitchTokensAction(rpta);

                // This loop polls every frame until something deactivates the panel, and the
                // reveal does not begin before then.
                while (YourTurnPanel.gameObject.activeSelf)
                {
                    yield return null;
                }
            }

            StaredownResultPanel.gameObject.SetActive(true);

            StaredownResultPanel.ConfigureWithAction(rpta);

            // Finishing happens inside the animation callback, after the result panel is hidden
            // again.
            yield return StartCoroutine(StaredownResultPanel.AnimateAction(rpta, delegate()
            {
                StaredownResultPanel.gameObject.SetActive(false);
                FinishProcessingGameAction(rpta);
            }));
        }
    }
}
