/*
 * A pitcher cell that, after the base update, fills six labels from stats the game journal
 * generates for this pitcher card: hits, walks, runs, strikeouts, batters hit by pitch and batters
 * faced.
 */
using UnityEngine;
using UnityEngine.UI;

using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public class ScoreSheetPitcherCell : ScoreSheetCell
    {
        public Text HitsLabel;
        public Text WalksLabel;
        public Text RunsLabel;
        public Text StrikeoutsLabel;
        public Text HBPLabel;
        public Text BattersFacedLabel;

        void Start()
        {

        }

        void Update()
        {

        }

        public override void UpdateWithCard(CardController card, CardController replacedByCard)
        {
            // The panel gives pitcher cells no replacement, since FindReplacementBatter returns
            // null for non-batters, so the base update and the stats below both describe this same
            // pitcher.
            base.UpdateWithCard(card, replacedByCard);

            var pitcherController = card as PitcherCardController;

            var pitcherStats = card.GameController.Game.Journal.GeneratePitcherStats(pitcherController.PitcherCard);

            HitsLabel.text = pitcherStats.HitsAgainst.ToString();
            WalksLabel.text = pitcherStats.WalksAgainst.ToString();
            RunsLabel.text = pitcherStats.RunsScoredAgainst.ToString();
            StrikeoutsLabel.text = pitcherStats.StrikeOuts.ToString();
            HBPLabel.text = pitcherStats.NumberOfBattersHitByPitch.ToString();
            BattersFacedLabel.text = pitcherStats.NumberOfBattersFaced.ToString();
        }
    }
}
