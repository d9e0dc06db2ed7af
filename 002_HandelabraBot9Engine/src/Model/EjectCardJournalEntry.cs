using System;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Journal entry to denote a card was ejected from the game.
    /// </summary>
    [Serializable]
    public class EjectCardJournalEntry : JournalEntry
    {
        /// <summary>
        /// Each constructor sets exactly one of these three fields and leaves the other two null.
        /// The stats classes match on the field for their own card kind.
        /// </summary>
        public BatterCard EjectedBatter;

        public PitcherCard EjectedPitcher;

        public SupportCard EjectedSupport;

        /// <summary>
        /// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.EjectCardJournalEntry"/> class.
        /// </summary>
        /// <param name="journal">Journal.</param>
        /// <param name="ejectedBatter">Ejected batter.</param>
        public EjectCardJournalEntry (Journal journal, BatterCard ejectedBatter)
            : base(journal)
        {
            // EjectedPitcher and EjectedSupport stay null for a batter ejection.
            EjectedBatter = ejectedBatter;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.EjectCardJournalEntry"/> class.
        /// </summary>
        /// <param name="journal">Journal.</param>
        /// <param name="ejectedPitcher">Ejected pitcher.</param>
        public EjectCardJournalEntry (Journal journal, PitcherCard ejectedPitcher)
            : base(journal)
        {
            EjectedPitcher = ejectedPitcher;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.EjectCardJournalEntry"/> class.
        /// </summary>
        /// <param name="journal">Journal.</param>
        /// <param name="ejectedSupport">Ejected support.</param>
        public EjectCardJournalEntry (Journal journal, SupportCard ejectedSupport)
            : base(journal)
        {
            EjectedSupport = ejectedSupport;
        }
    }
}
