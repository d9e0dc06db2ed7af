/*
 * Fills the pitcher and batter halves of the active-player display from a GameController. Each
 * half gets a summary panel that opens FullCardPanel on its card when clicked, and an abilities
 * panel that shows either all abilities or only the available ones. ConfigureFromGameController
 * always shows the active pitcher. For the batter it switches to the next batter once the active
 * batter's journal stats hold an at-bat result, and it keeps the active batter when GetNextBatter
 * returns null.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public class ActivePlayersPanel : MonoBehaviour
    {
        public CardSummaryPanel PitcherSummaryPanel;
        public CardSummaryPanel BatterSummaryPanel;
        public AbilitiesPanel PitcherAbilitiesPanel;
        public AbilitiesPanel BatterAbilitiesPanel;
        public FullCardPanel FullCardPanel;

        /// <summary>
        /// Uses information in a GameController to configure the panel.
        /// </summary>
        public void ConfigureFromGameController(GameController gc, bool onlyShowAvailableAbilities)
        {
            ConfigurePitcher(gc.ActivePitcherCardController, onlyShowAvailableAbilities);

            var activeBatterCardController = gc.ActiveBatterCardController;

            // If the batter has completed the Stare Down with an outcome, display the next batter.
            var currentBatterStats = gc.Game.Journal.GenerateBatterStats(activeBatterCardController.BatterCard);
            // A non-null AtBatResult means the current Stare Down already has an outcome, so the
            // upcoming batter is the more useful one to show.
            if (currentBatterStats.AtBatResult != null)
            {
                var nextBatter = gc.Game.GetNextBatter();
                if (nextBatter != null)
                {
                    // The `as` cast gives null when the found controller is not a
                    // BatterCardController, and ConfigureBatter uses the result without checking.
                    activeBatterCardController = gc.FindCardController(nextBatter) as BatterCardController;
                }
            }
            ConfigureBatter(activeBatterCardController, onlyShowAvailableAbilities);

        }

        public void ConfigurePitcher(PitcherCardController card, bool onlyShowAvailableAbilities)
        {
            ConfigureSummaryPanel(PitcherSummaryPanel, card);
            UpdatePitcherAbilities(card, onlyShowAvailableAbilities);
        }

        public void UpdatePitcherAbilities(PitcherCardController card, bool onlyAvailable, bool animated=false)
        {
            PitcherAbilitiesPanel.ConfigureWithCard(card, onlyAvailable);
        }

        public void ConfigureBatter(BatterCardController card, bool onlyShowAvailableAbilities)
        {
            ConfigureSummaryPanel(BatterSummaryPanel, card);
            UpdateBatterAbilities(card, onlyShowAvailableAbilities);
        }

        public void UpdateBatterAbilities(BatterCardController card, bool onlyAvailable, bool animated=false)
        {
            BatterAbilitiesPanel.ConfigureWithCard(card, onlyAvailable);
        }

        private void ConfigureSummaryPanel(CardSummaryPanel panel, PlayerCardController cc)
        {
            // The lambda captures this controller, so a later click shows the card that was
            // configured here even if the active player has changed since.
            panel.ConfigureWithCard(cc.PlayerCard, () =>
            {
                // The panel is activated before ShowCard is called.
                FullCardPanel.gameObject.SetActive(true);
                FullCardPanel.ShowCard(cc, false);
            });
        }
    }
}
