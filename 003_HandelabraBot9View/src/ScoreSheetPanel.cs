/*
 * Builds and refreshes a score sheet from a GameController. It creates one cell per home-team
 * batter slot, folding any replacement into the original's cell, one per pitcher controller, and
 * one or two support-card cells. Cells are instantiated into grid layouts and remembered in
 * _cells, keyed by CardController. UpdateFromGameController builds the sheet while _cells is
 * empty; after that it reuses the stored cells and reruns each one's UpdateWithCard with a freshly
 * looked-up replacement. Clicking a cell opens FullCardPanel on that cell's original card.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public class ScoreSheetPanel : MonoBehaviour
    {
        public ScoreSheetBatterCell BatterCellPrefab;
        public ScoreSheetPitcherCell PitcherCellPrefab;
        public ScoreSheetCell SupportCellPrefab;

        public GridLayoutGroup BatterGrid;
        public TextMeshProUGUI BatterHeadingLabel;

        public GridLayoutGroup PitcherGrid;
        public TextMeshProUGUI PitcherHeadingLabel;

        public GridLayoutGroup SupportGrid;
        public RectTransform SupportPanel;

        public TextMeshProUGUI HomeSupportHeadingLabel;
        public TextMeshProUGUI AwaySupportHeadingLabel;

        public FullCardPanel FullCardPanel;

        /// <summary>
        /// Maps each shown controller to its cell; replacement batters get no entry of their own,
        /// so on update they fall into the warning branch.
        /// </summary>
        private Dictionary<CardController, ScoreSheetCell> _cells = new Dictionary<CardController, ScoreSheetCell>();

        void Start()
        {

        }

        void Update()
        {

        }

        public void ConfigureWithGameController(GameController gc)
        {
            foreach (BatterCard batter in gc.Game.HomeTeam.Batters)
            {
                // find out if this batter replaced another batter
                var replacedBy = gc.Game.Journal.FindReplaceBatterEntriesWhere(c => c.ReplacementBatter == batter);

                // if this batter is a replacement then don't display it in its own cell
                if (replacedBy.Count() > 0)
                    continue;

                var batterController = gc.FindCardController(batter);

                // Only the first journal entry that names this batter as original is used, so the
                // cell shows the original plus that one replacement.
                var replacementBatterController = FindReplacementBatter(batterController);

                var cell = AddCell(BatterGrid, BatterCellPrefab, batterController, replacementBatterController);

                _cells[batterController] = cell;
            }

            // The batter heading names the home team's player type, while the pitcher heading
            // below names the away team's.
            BatterHeadingLabel.text = string.Format("Batter - {0}", GameConstants.GetPlayerName(gc.Game.HomeTeam.PlayerType));

            // Every pitcher controller gets a cell, relieved ones included, in
            // PitcherCardControllers order.
            foreach(PitcherCardController pitcherController in gc.PitcherCardControllers)
            {
                var cell = AddCell(PitcherGrid, PitcherCellPrefab, pitcherController);

                _cells[pitcherController] = cell;
            }

            PitcherHeadingLabel.text = string.Format("Pitcher - {0}", GameConstants.GetPlayerName(gc.Game.AwayTeam.PlayerType));

            // The support panel is shown only when both teams have a support card; if just one
            // team has one, the panel stays hidden.
            if (gc.Game.HomeTeam.SupportCard != null && gc.Game.AwayTeam.SupportCard != null)
            {
                SupportPanel.gameObject.SetActive(true);

                // One shared card gets a single cell twice as wide, so a cell 200 wide becomes
                // 400, and only the home heading is filled.
                if (gc.Game.HomeTeam.SupportCard == gc.Game.AwayTeam.SupportCard)
                {
                    AddSupportCell(gc.Game.HomeTeam.SupportCard, gc);

                    var size = SupportGrid.cellSize;
                    size.x *= 2;
                    SupportGrid.cellSize = size;

                    HomeSupportHeadingLabel.text = "Shared Support";
                    AwaySupportHeadingLabel.text = null;
                }
                else
                {
                    // The home support cell is added before the away one, which sets their order
                    // in the grid.
                    AddSupportCell(gc.Game.HomeTeam.SupportCard, gc);
                    AddSupportCell(gc.Game.AwayTeam.SupportCard, gc);
                }
            }
            else
            {
                SupportPanel.gameObject.SetActive(false);
            }
        }

        private void AddSupportCell(SupportCard card, GameController gc)
        {
            var supportController = gc.FindCardController(card);

            var cell = AddCell(SupportGrid, SupportCellPrefab, supportController);

            _cells[supportController] = cell;
        }

        /// <summary>
        /// Returns null for controllers that are not batters, and for batters with no replace entry
        /// naming them as original; otherwise it returns the controller of the first matching
        /// entry's replacement.
        /// </summary>
        private CardController FindReplacementBatter(CardController cc)
        {
            CardController replacementBatterController = null;

            if (cc is BatterCardController)
            {
                var bcc = cc as BatterCardController;

                var replacedBy = cc.GameController.Game.Journal.FindReplaceBatterEntriesWhere(c => c.OriginalBatter == bcc.BatterCard);

                if (replacedBy.Count() > 0)
                {
                    BatterCard replacementBatter = replacedBy.FirstOrDefault().ReplacementBatter;

                    replacementBatterController = cc.GameController.FindCardController(replacementBatter);
                }
            }

            return replacementBatterController;
        }

        public void UpdateFromGameController(GameController gc)
        {
            // While no cells exist, the call builds the sheet instead of updating it and returns.
            if (_cells.Count == 0)
            {
                Debug.Log("Calling ConfigureWithGameController");
                ConfigureWithGameController(gc);
                return;
            }

            Debug.Log("Updating existing cells");

            // Each controller in the game is matched to its cell, and FindReplacementBatter is run
            // again so that replacements made since the last update appear.
            foreach (CardController cc in gc.CardControllers)
            {
                if (_cells.ContainsKey(cc))
                {
                    var cell = _cells[cc];
                    var replacementBatterController = FindReplacementBatter(cc);

                    cell.UpdateWithCard(cc, replacementBatterController);
                }
                else
                {
                    Debug.LogWarning("Could not find cell for card: " + cc);
                }
            }

        }

        private ScoreSheetCell AddCell(GridLayoutGroup grid, ScoreSheetCell prefab, CardController card, CardController replacedByCard = null)
        {
            // The cell is instantiated under the grid's transform so the GridLayoutGroup positions
            // it, then activated in case the prefab was inactive.
            var cell = Instantiate(prefab, grid.transform);

            cell.gameObject.SetActive(true);
            
            // The click callback captures the original card, so clicking a replaced batter's cell
            // shows the original batter, not the replacement.
            cell.ConfigureWithCard(card, replacedByCard, 
                () => 
                {
                    FullCardPanel.gameObject.SetActive(true);
                    FullCardPanel.ShowCard(card, false);
                });

            return cell;
        }
    }
}
