using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Provides statistics about a batter card.
    /// </summary>
    public class BatterStats
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.BatterStats"/> class.
        /// </summary>
        /// <param name="journal">Journal.</param>
        /// <param name="batter">Batter.</param>
        public BatterStats (Journal journal, BatterCard batter)
        {
            // Nothing is cached here. Every property below queries the journal again, so values
            // follow entries added after this object was built.
            Journal = journal;
            BatterCard = batter;
        }

        /// <summary>
        /// Gets the journal.
        /// </summary>
        public Journal Journal { get; private set; }

        /// <summary>
        /// Gets the batter card.
        /// </summary>
        public BatterCard BatterCard { get; private set; }

        /// <summary>
        /// Gets the number of balls this batter received at the plate.
        /// </summary>
        /// <returns>The balls this game.</returns>
        public int? Balls {
            get {
                if (DidGoUpToBat) {

                    // Balls are counted by PitchResult, while Strikes below use the WasStrike
                    // flag. The two counts do not share one rule.
                    return Journal.FindThrowPitchEntriesWhere (e => e.BatterCard == BatterCard && e.PitchResult == PitchResult.Ball).Count ();

                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the number of strikes this player received at the plate.
        /// </summary>
        /// <returns>The strikes this game.</returns>
        public int? Strikes {
            get {
                if (DidGoUpToBat) {

                    return Journal.FindThrowPitchEntriesWhere (e => e.BatterCard == BatterCard && e.WasStrike).Count ();

                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the result of the At Bat
        /// </summary>
        public AtBatResult? AtBatResult {
            get {

                // Stays null if the batter never came up, or if no entry matches any branch below.
                AtBatResult? result = null;

                if (DidGoUpToBat) {

                    // Reads only the first out entry naming this batter, so a later strikeout is
                    // missed if an earlier out was recorded for them.
                    bool didStrikeOut = OutReason.HasValue && OutReason.Value == Model.OutReason.ThreeStrikes;

                    var hitReason = Journal.FindAdvanceRunnersEntriesWhere (e => e.BatterCard == BatterCard && e.IsHit);

                    var walkEntries = Journal.FindAdvanceRunnersEntriesWhere (e => e.BatterCard == BatterCard && e.AdvanceRunnersReason == AdvanceRunnersReason.FourBalls);
                    var hbpEntries = Journal.FindThrowPitchEntriesWhere (e => e.BatterCard == BatterCard && e.PitchResult == PitchResult.HitByPitch);

                    // A runner out counts for this batter only when another player was put out
                    // during this at-bat.
                    var runnerOuts = Journal.FindOutEntriesWhere (e => e.BatterWhenOutOccurred == BatterCard && e.PlayerThatGotOut != BatterCard && e.OutReason == Model.OutReason.RunnerOut);
                    var fieldingOuts = Journal.FindOutEntriesWhere (e => e.BatterWhenOutOccurred == BatterCard && e.PlayerThatGotOut == BatterCard && e.OutReason == Model.OutReason.FieldingOut);
                    var flyBallOuts = Journal.FindOutEntriesWhere (e => e.BatterWhenOutOccurred == BatterCard && e.PlayerThatGotOut == BatterCard && e.OutReason == Model.OutReason.HomeRunCaught);
                    // A fielding out on a different player during this at-bat is read as a
                    // fielder's choice.
                    var pitchOuts = Journal.FindOutEntriesWhere (e => e.BatterWhenOutOccurred == BatterCard && e.PlayerThatGotOut != BatterCard && e.OutReason == Model.OutReason.FieldingOut);

                    // The order of these checks is the precedence. Ejection beats strikeout, which
                    // beats walk, and so on. For example, an at-bat with both a hit entry and a
                    // fielding out on someone else reports FieldersChoice, because that check
                    // comes before Hit.
                    if (WasEjected) {
                        result = Model.AtBatResult.Ejected;
                    } else if (didStrikeOut) {
                        result = Model.AtBatResult.StrikeOut;
                    } else if (walkEntries.Count () > 0) {
                        result = Model.AtBatResult.Walk;
                    } else if (hbpEntries.Count () > 0) {
                        result = Model.AtBatResult.HitByPitch;
                    } else if (fieldingOuts.Count () > 0) {
                        result = Model.AtBatResult.FieldingOut;
                    } else if (pitchOuts.Count () > 0) {
                        result = Model.AtBatResult.FieldersChoice;
                    } else if (hitReason.Count () > 0) {
                        result = Model.AtBatResult.Hit;
                    } else if (flyBallOuts.Count () > 0) {
                        result = Model.AtBatResult.FlyBallOut;
                    } else if (runnerOuts.Count () > 0) {
                        result = Model.AtBatResult.RunnerOut;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the base for the reason they could advance to in the case of a hit, walk, or fielders choice.
        /// </summary>
        public Base? BaseTheyRanToAfterContact {
            get {

                Base? result = null;

                if (DidGoUpToBat) {

                    if (AtBatResult.HasValue) {
                        // Only hits and fielder's choices report a base. Walks, hit-by-pitch and
                        // outs leave the result null.
                        if (AtBatResult.Value == Model.AtBatResult.Hit ||
                            AtBatResult.Value == Model.AtBatResult.FieldersChoice) {

                            // Takes the last advancement recorded while this card was batting, so
                            // later moves on other batters' at-bats are not included.
                            var journalEntry = Journal.FindAdvanceRunnersEntriesWhere (e => e.BatterCard == BatterCard).LastOrDefault ();

                            if (journalEntry != null) {
                                result = journalEntry.FindBaseOfRunner (BatterCard);
                            }
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the out journal entry.
        /// </summary>
        public OutJournalEntry OutJournalEntry {
            get {
                // Matches any out in which this card was the player put out, including outs while
                // running, and returns the earliest one.
                return Journal.FindOutEntriesWhere (e => e.PlayerThatGotOut == BatterCard).FirstOrDefault ();
            }
        }

        /// <summary>
        /// Gets the out reason (or null)
        /// </summary>
        public OutReason? OutReason {
            get {

                var outEntry = OutJournalEntry;

                if (outEntry != null) {
                    return outEntry.OutReason;
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the batter when the out took place, or null
        /// </summary>
        public BatterCard OutBatter {
            get {

                var outEntry = OutJournalEntry;

                if (outEntry != null) {
                    return outEntry.BatterWhenOutOccurred;
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets the out base (or null)
        /// </summary>
        public Base? OutBase {
            get {

                var outEntry = OutJournalEntry;

                if (outEntry != null) {
                    return outEntry.BaseTheyWereRunningTo;
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this did score run.
        /// </summary>
        public bool DidScoreRun {
            get {

                // Scans every advancement in the journal, not just this batter's own at-bat, so
                // scoring later as a runner also counts.
                var entriesScoredOn = Journal.FindAdvanceRunnersEntriesWhere (e => {
                    if (e.BaseStateAfterAdvancement.Contains (BatterCard)) {
                        var baseAdvancedTo = e.FindBaseOfRunner (BatterCard);
                        return baseAdvancedTo.HasValue && baseAdvancedTo.Value == Base.HomePlate;
                    } else {
                        return false;
                    }
                });

                return entriesScoredOn.Count () > 0;
            }
        }

        /// <summary>
        /// Gets the batter who replaced this batter
        /// </summary>
        public BatterCard ReplacementBatter {
            get {

                // Only the first replacement entry for this batter is used.
                var journalEntry = Journal.FindReplaceBatterEntriesWhere (e => e.OriginalBatter == BatterCard).FirstOrDefault ();

                if (journalEntry != null) {
                    return journalEntry.ReplacementBatter;
                } else {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this was benched.
        /// </summary>
        public bool WasBenched {
            get {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this was ejected.
        /// </summary>
        public bool WasEjected {
            get {
                return Journal.FindEjectedCardEntriesWhere (e => e.EjectedBatter == BatterCard).Count () > 0;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this did go up to bat.
        /// </summary>
        public bool DidGoUpToBat {
            get {
                // Going up to bat means at least one SetBatter entry names this card. All the
                // at-bat statistics return null or fail over when it is false.
                return Journal.FindSetBatterEntriesWhere (e => e.BatterCard == BatterCard).Count () > 0;
            }
        }
    }
}
