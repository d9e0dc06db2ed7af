namespace Handelabra.Bot9.Engine.Model
{
    /// <summary>
    /// Tracks a particular placement of pitch tokens.
    /// </summary>
    public class PitchTokensPair
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Engine.Model.PitchTokensPair"/> class.
        /// </summary>
        /// <param name="location">Location.</param>
        /// <param name="direction">Direction.</param>
        public PitchTokensPair(Location location, Direction direction)
        {
            // Holds one placement without a team or a sequence number. PitchTokensJournalEntry
            // records those alongside location and direction.
            this.Location = location;
            this.Direction = direction;
        }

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
    }
}
