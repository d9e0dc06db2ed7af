using System;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Journala entry to track a batter going out.
    /// </summary>
    [Serializable]
    public class OutJournalEntry : JournalEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Engine.Model.OutJournalEntry"/> class.
        /// </summary>
        /// <param name="journal">Journal.</param>
        /// <param name="outReason">Out reason.</param>
        /// <param name="playerThatGotOut">Player that got out.</param>
        /// <param name="batterWhenOutOccurred">Batter when out occurred.</param>
        /// <param name="baseRunningTo">Base running to.</param>
        /// <param name="pitcherCard">Pitcher card.</param>
        public OutJournalEntry (Journal journal, OutReason outReason, BatterCard playerThatGotOut, BatterCard batterWhenOutOccurred, Base? baseRunningTo, PitcherCard pitcherCard)
            : base(journal)
        {
            // PlayerThatGotOut and BatterWhenOutOccurred differ when a runner is put out.
            // BatterStats uses that difference to tell runner outs and fielder's choices from the
            // batter's own outs.
            this.OutReason = outReason;
            this.PlayerThatGotOut = playerThatGotOut;
            this.BatterWhenOutOccurred = batterWhenOutOccurred;
            // Null when the out did not happen while running to a base.
            this.BaseTheyWereRunningTo = baseRunningTo;
            // PitcherStats credits strikeouts to this pitcher, so it must be the pitcher on the
            // mound at the time of the out.
            this.PitcherCard = pitcherCard;
        }

        /// <summary>
        /// Gets the out reason.
        /// </summary>
        /// <value>The out reason.</value>
        public OutReason OutReason { get; private set; }

        /// <summary>
        /// Gets the player that got out.
        /// </summary>
        /// <value>The player that got out.</value>
        public BatterCard PlayerThatGotOut { get; private set; }

        /// <summary>
        /// The batter who was at the plate when out took place.
        /// </summary>
        /// <value>The batter when out occurred.</value>
        public BatterCard BatterWhenOutOccurred { get; private set; }

        /// <summary>
        /// Gets the base they were running to.
        /// </summary>
        /// <value>The base they were running to.</value>
        public Base? BaseTheyWereRunningTo { get; private set; }

        /// <summary>
        /// Gets the pitcher card.
        /// </summary>
        /// <value>The pitcher card.</value>
        public PitcherCard PitcherCard { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Engine.Model.OutJournalEntry"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Engine.Model.OutJournalEntry"/>.</returns>
        public override string ToString ()
        {
            return string.Format ("[OutJournalEntry: OutReason={0}, PlayerThatGotOut={1}, BatterWhenOutOccurred={2}, BaseTheyWereRunningTo={3}]", OutReason, PlayerThatGotOut, BatterWhenOutOccurred, BaseTheyWereRunningTo);
        }
    }
}
