/*
 * Serializable journal entry pairing a replaced batter card with the card that took its place;
 * BatterStats reads the first such entry to find a replacement.
 */
using System;

namespace Handelabra.Bot9.Engine.Model
{
    [Serializable]
    public class ReplaceBatterJournalEntry : JournalEntry
    {
        public ReplaceBatterJournalEntry (Journal journal, BatterCard originalBatter, BatterCard replacementBatter)
            : base(journal)
        {
            OriginalBatter = originalBatter;
            ReplacementBatter = replacementBatter;
        }

        public BatterCard OriginalBatter { get; private set; }

        public BatterCard ReplacementBatter { get; private set; }
    }
}
