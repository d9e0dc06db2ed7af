using System;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Journal entry describing that a pitcher pitched to a batter.
    /// </summary>
    [Serializable]
    public class ThrowPitchJournalEntry : JournalEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.ThrowPitchJournalEntry"/> class.
        /// </summary>
        /// <param name="journal">Journal.</param>
        /// <param name="pitcher">Pitcher.</param>
        /// <param name="batter">Batter.</param>
        /// <param name="pitchResult">Pitch result.</param>
        /// <param name="wasStrike">If set to <c>true</c> was strike.</param>
        public ThrowPitchJournalEntry (Journal journal, PitcherCard pitcher, BatterCard batter, PitchResult pitchResult, bool wasStrike)
            : base(journal)
        {
            // One entry is recorded per pitch. BatterStats counts balls and strikes for a batter
            // by scanning these entries.
            PitcherCard = pitcher;
            BatterCard = batter;
            // HitByPitch here is what BatterStats uses to report a hit-by-pitch at-bat.
            PitchResult = pitchResult;
            // Strikes are counted from this flag and not from PitchResult, so a pitch can count as
            // a strike whatever its result value.
            WasStrike = wasStrike;
        }

        /// <summary>
        /// Gets the pitcher card.
        /// </summary>
        public PitcherCard PitcherCard { get; private set; }

        /// <summary>
        /// Gets the batter card.
        /// </summary>
        public BatterCard BatterCard { get; private set; }

        /// <summary>
        /// Gets the pitch result.
        /// </summary>
        /// <value>The pitch result.</value>
        public PitchResult PitchResult { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this was strike.
        /// </summary>
        /// <value><c>true</c> if was strike; otherwise, <c>false</c>.</value>
        public bool WasStrike { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Handelabra.Bot9.Engine.Model.ThrowPitchJournalEntry"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Handelabra.Bot9.Engine.Model.ThrowPitchJournalEntry"/>.</returns>
        public override string ToString ()
        {
            return string.Format ("[ThrowPitchEntry: PitcherCard={0}, BatterCard={1}, PitchResult={2}, WasStrike={3}]", PitcherCard, BatterCard, PitchResult, WasStrike);
        }
    }
}
