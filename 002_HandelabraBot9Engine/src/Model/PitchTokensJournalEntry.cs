using System;

namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Journal entry describing a pitch token set event.
    /// </summary>
    [Serializable]
    public class PitchTokensJournalEntry : JournalEntry
    {
        /// <summary>
        /// Instance field, so it is serialized with the entry and keeps its sequence number.
        /// </summary>
        public int PitchTokenEntryIndex = 0;
        /// <summary>
        /// Static, so it is shared by every journal in the process, never reset, and not
        /// serialized.
        /// </summary>
        private static int _mostRecentPitchTokenEntryIndex = 0;

        /// <summary>
        /// Gets the team.
        /// </summary>
        /// <value>The team.</value>
        public Team Team { get; private set; }

        /// <summary>
        /// Gets the location.
        /// </summary>
        /// <value>The location.</value>
        public Location Location { get; private set; }

        /// <summary>
        /// Gets the direction.
        /// </summary>
        /// <value>The direction.</value>
        public Direction Direction { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.PitchTokensJournalEntry"/> class.
        /// </summary>
        /// <param name="journal">Journal.</param>
        /// <param name="team">Team.</param>
        /// <param name="location">Location.</param>
        /// <param name="direction">Direction.</param>
        public PitchTokensJournalEntry (Journal journal, Team team, Location location, Direction direction)
            : base(journal)
        {
            Team = team;
            Location = location;
            Direction = direction;
            // Pre-increment, so the first entry in the process gets 1 and each later one gets the
            // next number, whichever journal it belongs to.
            PitchTokenEntryIndex = ++_mostRecentPitchTokenEntryIndex;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Handelabra.Bot9.Engine.Model.PitchTokensJournalEntry"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Handelabra.Bot9.Engine.Model.PitchTokensJournalEntry"/>.</returns>
        public override string ToString ()
        {
            return string.Format ("[PitchTokensJournalEntry: Team={0} Location={1}, Direction={2}]", Team, Location, Direction);
        }


    }
}
