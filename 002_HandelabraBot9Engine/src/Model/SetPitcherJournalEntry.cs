using System;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Journal entry describing a pitcher taking over.
    /// </summary>
    [Serializable]
    public class SetPitcherJournalEntry : JournalEntry
    {
        /// <summary>
        /// PreviousPitcher is what ReplacementPitcher looks up. BatterCard may be null, and
        /// PitcherStats skips null batters when counting batters faced.
        /// </summary>
        public SetPitcherJournalEntry (Journal journal, PitcherCard previousPitcher, PitcherCard pitcher, BatterCard batterCard)
            : base(journal)
        {
            PreviousPitcher = previousPitcher;
            PitcherCard = pitcher;
            BatterCard = batterCard;
        }

        public PitcherCard PreviousPitcher { get; private set; }

        /// <summary>
        /// Gets the pitcher card.
        /// </summary>
        public PitcherCard PitcherCard { get; private set; }

        /// <summary>
        /// Gets the batter who was pitched to when this pitcher entered at bat and thus went to pitch.
        /// </summary>
        /// <value>The batter card.</value>
        public BatterCard BatterCard { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Handelabra.Bot9.Engine.Model.SetPitcherJournalEntry"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Handelabra.Bot9.Engine.Model.SetPitcherJournalEntry"/>.</returns>
        public override string ToString ()
        {
            return string.Format ("[SetPitcherJournalEntry: PreviousPitcher={0}, PitcherCard={1}, BatterCard={2}]", PreviousPitcher, PitcherCard, BatterCard);
        }
    }
}
