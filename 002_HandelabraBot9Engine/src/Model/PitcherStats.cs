using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Per-pitcher statistics worked out from the journal on each access. Counts are null when the
    /// pitcher never took the mound.
    /// </summary>
    public class PitcherStats
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.PitcherStats"/> class.
        /// </summary>
        /// <param name="journal">Journal.</param>
        /// <param name="pitcher">Pitcher.</param>
        public PitcherStats (Journal journal, PitcherCard pitcher)
        {
            Journal = journal;
            PitcherCard = pitcher;
        }

        /// <summary>
        /// Gets the journal.
        /// </summary>
        public Journal Journal { get; private set; }

        /// <summary>
        /// Gets the pitcher card.
        /// </summary>
        public PitcherCard PitcherCard { get; private set; }

        /// <summary>
        /// Gets the number of hits this pitcher gave up.
        /// </summary>
        /// <returns>The hits this game.</returns>
        public int? HitsAgainst {
            get {
                if (DidPitchThisGame) {

                    // Counts one for each advancement flagged as a hit with this pitcher,
                    // whichever batter it was.
                    return Journal.FindAdvanceRunnersEntriesWhere (e => e.PitcherCard == PitcherCard && e.IsHit).Count ();

                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the number of walks this pitcher gave at the plate.
        /// </summary>
        /// <returns>The walks this game.</returns>
        public int? WalksAgainst {
            get {
                if (DidPitchThisGame) {

                    // Walks are advancements with the FourBalls reason, the same rule BatterStats
                    // uses.
                    return Journal.FindAdvanceRunnersEntriesWhere (e => e.PitcherCard == PitcherCard && e.AdvanceRunnersReason == AdvanceRunnersReason.FourBalls).Count ();

                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the number of runs scored against this pitcher.
        /// </summary>
        public int? RunsScoredAgainst {
            get {
                if (DidPitchThisGame) {

                    // Adds up the runs of every advancement under this pitcher. Entries with 2 and
                    // 1 runs give 3, and entries with no runs add 0.
                    return Journal.FindAdvanceRunnersEntriesWhere (e => e.PitcherCard == PitcherCard).Select(e => e.NumberOfRunsScored).Sum();

                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the number of batters this pitcher struck out.
        /// </summary>
        public int? StrikeOuts {
            get {
                if (DidPitchThisGame) {

                    // Only ThreeStrikes outs count. Other outs under this pitcher are left out.
                    return Journal.FindOutEntriesWhere (e => e.PitcherCard == PitcherCard && e.OutReason == Model.OutReason.ThreeStrikes).Count ();

                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the number of batters hit by pitch.
        /// </summary>
        public int? NumberOfBattersHitByPitch {
            get {
                if (DidPitchThisGame) {

                    // Counts advancements with the HitByPitch reason, while BatterStats finds
                    // hit-by-pitch from ThrowPitch entries.
                    return Journal.FindAdvanceRunnersEntriesWhere (e => e.PitcherCard == PitcherCard && e.AdvanceRunnersReason == AdvanceRunnersReason.HitByPitch).Count ();

                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the number of batters faced.
        /// </summary>
        public int? NumberOfBattersFaced {
            get {
                if (DidPitchThisGame) {

                    // Batters called up while this pitcher was on the mound, plus the batter faced
                    // when the pitcher came in. Null batters are left out of both sets.
                    var setBatterEntries = Journal.FindSetBatterEntriesWhere (e => e.PitcherCard == PitcherCard && e.BatterCard != null).Select(e => e.BatterCard);
                    var setPitcherEntries = Journal.FindSetPitcherEntriesWhere (e => e.PitcherCard == PitcherCard && e.BatterCard != null).Select (e => e.BatterCard);

                    // Union drops repeats. If the pitcher enters against A and then faces A, B and
                    // C, the count is 3.
                    return setBatterEntries.Union(setPitcherEntries).Distinct().Count();

                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this was ejected.
        /// </summary>
        public bool WasEjected {
            get {
                return Journal.FindEjectedCardEntriesWhere (e => e.EjectedPitcher == PitcherCard).Count () > 0;
            }
        }

        /// <summary>
        /// Gets the pitcher who replaced this pitcher
        /// </summary>
        public PitcherCard ReplacementPitcher {
            get {

                // The replacement is the first pitcher whose entry names this one as the previous
                // pitcher.
                var journalEntry = Journal.FindSetPitcherEntriesWhere (e => e.PreviousPitcher == PitcherCard).FirstOrDefault ();

                if (journalEntry != null) {
                    return journalEntry.PitcherCard;
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this pitcher pitched this game.
        /// </summary>
        public bool DidPitchThisGame {
            get {
                // Pitching requires a SetPitcher entry for this card. Every count above depends on
                // it.
                return Journal.FindSetPitcherEntriesWhere(e => e.PitcherCard == PitcherCard).Count() > 0;
            }
        }

        public override string ToString ()
        {
            return string.Format ("[PitcherStats: PitcherCard={1}, HitsAgainst={2}, WalksAgainst={3}, RunsScoredAgainst={4}, StrikeOuts={5}, NumberOfBattersHitByPitch={6}, NumberOfBattersFaced={7}, WasEjected={8}, ReplacementPitcher={9}, DidPitchThisGame={10}]", Journal, PitcherCard, HitsAgainst, WalksAgainst, RunsScoredAgainst, StrikeOuts, NumberOfBattersHitByPitch, NumberOfBattersFaced, WasEjected, ReplacementPitcher, DidPitchThisGame);
        }


    }
}
