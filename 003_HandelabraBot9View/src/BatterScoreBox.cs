/*
 * Draws one batter's at-bat as a scorecard box: a diamond with safe and out marks per base, a
 * letter in the center for some outs, a hit or walk code at the base reached, and a circled out
 * number. UpdateScore first calls Clear, then maps the at-bat result to a zero-based base index
 * and a code. It lights safe marks up to that base and up to each base journal advance entries
 * later moved this batter to. If the batter has an out entry, it marks the base they were running
 * to. The out number is that entry's position among all out entries in the journal.
 */
using Handelabra.Bot9.Engine.Model;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class BatterScoreBox : MonoBehaviour
    {
        public Text CenterLabel;
        public Text OutLabel;
        public Image DiamondImage;

        public Image HomeRunImage;

        public Graphic[] SafeIndicators, OutIndicators;
        public Text[] OnBaseLabels;

        /// <summary>
        /// Indexed by the zero-based position of this batter's out among the journal's out entries,
        /// so the first out shows the first symbol.
        /// </summary>
        private static string[] OutStrings = new string[] { "①", "②", "③" };

        /// <summary>
        /// Hides every image and mark and blanks every label, so UpdateScore can call it first and
        /// nothing from an earlier batter stays visible.
        /// </summary>
        public void Clear()
        {
            DiamondImage.gameObject.SetActive(false);
            HomeRunImage.gameObject.SetActive(false);
            CenterLabel.text = null;
            OutLabel.text = null;
            foreach (var graphic in SafeIndicators) { graphic.gameObject.SetActive(false); }
            foreach (var graphic in OutIndicators) { graphic.gameObject.SetActive(false); }
            foreach (var text in OnBaseLabels) { text.text = null; }
        }

        public void UpdateScore(BatterStats stats)
        {
            Clear();
            DiamondImage.gameObject.SetActive(true);

            string centerLabel = null;
            // Zero-based base index, 0 for first base through 3 for home; it stays null for the
            // out results, which skips the whole diamond block below.
            int? forcedAdvanceCount = null;
            bool isOut = false;
            string onBaseLabelText = null;
            Debug.Log($"At bat result: {stats.AtBatResult}");
            switch (stats.AtBatResult)
            {
                case AtBatResult.FieldingOut:
                case AtBatResult.FlyBallOut:
                    // A fielding out shows "G" and a caught home run shows "F"; any other reason
                    // leaves the center label null.
                    if (stats.OutReason == OutReason.FieldingOut)
                    {
                        centerLabel = "G";
                    }
                    else if (stats.OutReason == OutReason.HomeRunCaught)
                    {
                        centerLabel = "F";
                    }
                    isOut = true;
                    break;
                case AtBatResult.StrikeOut:
                    centerLabel = "K";
                    isOut = true;
                    break;
                case AtBatResult.FieldersChoice:
                    forcedAdvanceCount = (int?)stats.BaseTheyRanToAfterContact;
                    onBaseLabelText = "FC";
                    break;
                case AtBatResult.Walk:
                    forcedAdvanceCount = 0;
                    onBaseLabelText = "BB";
                    break;
                case AtBatResult.Hit:
                    forcedAdvanceCount = (int?)stats.BaseTheyRanToAfterContact;
                    // The base index picks the code, so an index of 2 gives "3B"; a value outside
                    // 0 to 3 leaves the code null.
                    switch (forcedAdvanceCount)
                    {
                        case 0:
                            onBaseLabelText = "1B";
                            break;
                        case 1:
                            onBaseLabelText = "2B";
                            break;
                        case 2:
                            onBaseLabelText = "3B";
                            break;
                        case 3:
                            onBaseLabelText = "HR";
                            break;
                    }
                    break;
                case AtBatResult.HitByPitch:
                    forcedAdvanceCount = 0;
                    onBaseLabelText = "HB";
                    break;
            }

            if(forcedAdvanceCount != null)
            {
                // The loop is inclusive, so a double (index 1) lights the marks for first and
                // second base.
                for (int i = 0; i <= forcedAdvanceCount.Value; i++)
                {
                    Graphic graphic = SafeIndicators[i];
                    graphic.gameObject.SetActive(true);
                }
                // A base below home gets the code in its label; index 3 shows the home run image
                // instead.
                if(forcedAdvanceCount != null && forcedAdvanceCount < 3)
                {
                    OnBaseLabels[forcedAdvanceCount.Value].text = onBaseLabelText;
                }else
                {
                    HomeRunImage.gameObject.SetActive(true);
                }
                // Advance entries caused by other batters whose resulting base state holds this
                // batter, which are the times this runner was moved along later.
                var advancementEntries = stats.Journal.FindAdvanceRunnersEntriesWhere(e => e.BatterCard != stats.BatterCard && e.BaseStateAfterAdvancement.Contains(stats.BatterCard));
                foreach (var advancementEntry in advancementEntries)
                {
                    var baseAdvancedTo = advancementEntry.FindBaseOfRunner(stats.BatterCard).Value;
                    for (int i = 0; i <= (int)baseAdvancedTo; i++)
                    {
                        Graphic graphic = SafeIndicators[i];
                        graphic.gameObject.SetActive(true);
                    }
                }
                // A runner put out later gets an out mark at the base they were running to, and
                // isOut is set so the out number also shows.
                if(stats.OutJournalEntry is OutJournalEntry)
                {
                    var outEntry = stats.OutJournalEntry;
                    Graphic graphic = OutIndicators[(int)outEntry.BaseTheyWereRunningTo.Value];
                    graphic.gameObject.SetActive(true);
                    isOut = true;
                }
            }

            if (isOut)
            {
                var outs = stats.Journal.Entries.Where(e => e is OutJournalEntry);
                var index = outs.IndexOf(stats.OutJournalEntry).Value;
                OutLabel.text = OutStrings[index];
            }

            // Only the out cases set a center letter; every other result leaves the label blank.
            CenterLabel.text = centerLabel;
        }
    }
}
