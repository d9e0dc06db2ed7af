/*
 * Holds one team's chosen pitch location and direction, plus a flag for choosing blindly. Both
 * values start unset; SetValues fills both at once, and Reset clears both and the flag.
 */
namespace Handelabra.Bot9.Engine.Model
{
    using System;

	[Serializable]
	public class PitchTokens
	{
        #region Properties (5)

        public Team Team { get; private set; }

        public Location? Location { get; private set; }

        public Direction? Direction { get; private set; }

        /// <summary>
        /// True only when both tokens are set; since SetValues always sets both together, only
        /// Reset returns this to false.
        /// </summary>
        public bool AreValuesSet { get { return Location.HasValue && Direction.HasValue; } }

        public bool MustChooseBlindly { get; private set; }
        
        #endregion Properties

		#region Constructors (1)

		/// <summary>
		/// Initializes a new instance of the <see cref="PitchTokens"/> class.
		/// </summary>
		/// <param name="team">Pitch tokens follow a team</param>
		public PitchTokens(Team team)
		{
			Team = team;
		}
		#endregion Constructors

		#region Methods (4)
        
        /// <summary>
        /// Leaves MustChooseBlindly untouched, so that flag survives a choice until Reset.
        /// </summary>
        public void SetValues(Location location, Direction direction) {
            Location = location;
            Direction = direction;
        }

        public void Reset()
        {
            Location = null;
            Direction = null;
            MustChooseBlindly = false;
        }

        public void SetMustChooseBlindly(bool value) {
            MustChooseBlindly = value;
        }

        public override string ToString()
        {
            return string.Format("[PitchTokens: Location={0}, Direction={1}]", Location, Direction);
        }

		#endregion Methods
	}
}
