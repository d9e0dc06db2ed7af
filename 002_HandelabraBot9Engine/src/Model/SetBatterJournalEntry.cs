using System;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Journal entry describing a batter going up to the plate.
    /// </summary>
    [Serializable]
    public class SetBatterJournalEntry : JournalEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.SetBatterJournalEntry"/> class.
        /// </summary>
        /// <param name="journal">Journal.</param>
        /// <param name="previousBatter">Previous batter.</param>
        /// <param name="batter">Batter.</param>
        /// <param name="pitcherCard">Pitcher card.</param>
        public SetBatterJournalEntry (Journal journal, BatterCard previousBatter, BatterCard batter, PitcherCard pitcherCard)
            : base(journal)
        {
            // BatterStats uses the mere existence of this entry to decide whether a card went up
            // to bat.
            PreviousBatter = previousBatter;
            BatterCard = batter;
            // PitcherStats counts batters faced from this field, so it must be the pitcher on the
            // mound when the batter stepped up.
            PitcherCard = pitcherCard;
        }

        /// <summary>
        /// Gets the previous batter.
        /// </summary>
        /// <value>The previous batter.</value>
        public BatterCard PreviousBatter { get; private set; }

        /// <summary>
        /// Gets the batter card.
        /// </summary>
        public BatterCard BatterCard { get; private set; }


        /// <summary>
        /// Gets the pitcher card.
        /// </summary>
        public PitcherCard PitcherCard { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Handelabra.Bot9.Engine.Model.SetBatterJournalEntry"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Handelabra.Bot9.Engine.Model.SetBatterJournalEntry"/>.</returns>
        public override string ToString ()
        {
            return string.Format ("[SetBatterJournalEntry: PreviousBatter={0}, BatterCard={1}, PitcherCard={2}]", PreviousBatter, BatterCard, PitcherCard);
        }
    }
}
