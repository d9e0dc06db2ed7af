/*
 * Tracks a pitcher's in-game fatigue on two axes, direction and location, each with its own floor,
 * plus an adjustable Fielding value, while ace pitch and pitcher type are read through from the
 * PitcherCardDefinition. The increase methods add fatigue only while the current value is below
 * Constants.MaximumPitcherFatigue. The relief methods subtract but clamp at the floor.
 * SetMinimumFatigue and SetFatigue move the floors and the values directly. After deserialization
 * the definition is rebuilt from the embedded card list by type and identifier.
 */
using System;
using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
	/// <summary>
	/// Concrete Player Card for Pitchers.
	/// </summary>
	[Serializable]
	public class PitcherCard : PlayerCard<PitcherCardDefinition>, System.Runtime.Serialization.IDeserializationCallback
	{
		public int DirectionFatigue { get; private set; }

		public int LocationFatigue { get; private set; }

		public int MinimumDirectionFatigue { get; private set; }

		public int MinimumLocationFatigue { get; private set; }

		public Location AcePitchLocation {
			get {
				return (PlayerCardDefinition as PitcherCardDefinition).AcePitchLocation;
			}
		}

		public Direction AcePitchDirection {
			get {
				return (PlayerCardDefinition as PitcherCardDefinition).AcePitchDirection;
			}
		}

		public int Fielding { get; private set; }

		public PitcherCardDefinition PitcherCardDefinition
		{
			get {
				return PlayerCardDefinition as PitcherCardDefinition;
			}
		}
		
		public bool IsPowerPitcher {
			get { return PitcherCardDefinition.PitcherType == PitcherType.Power; }
		}
		public bool IsFinessePitcher {
			get { return PitcherCardDefinition.PitcherType == PitcherType.Finesse; }
		}

		public PitcherCard(PitcherCardDefinition definition, Team team) : base(definition, team) {}

		void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(System.Object sender)
		{
			CardDefinition = new PitcherCardDefinition();
			PlayerCardDefinition.LoadCardByIdentifier(CardType, Identifier);
		}
		
		public void IncreaseDirectionFatigue(int amount = 1) {
			// Only the current value is compared with the maximum, so an amount above one is
			// applied in full whenever fatigue starts below the cap.
			if(DirectionFatigue < Constants.MaximumPitcherFatigue) {
				DirectionFatigue += amount;
			}
			else {
				Log.Warning("Could not increase Pitcher direction fatigue beyond " + Constants.MaximumPitcherFatigue);
			}
		}
		public void IncreaseLocationFatigue(int amount = 1) {
			if(LocationFatigue < Constants.MaximumPitcherFatigue) {
				LocationFatigue += amount;
			}
			else {
				Log.Warning("Could not increase Pitcher location fatigue beyond " + Constants.MaximumPitcherFatigue);
			}
		}

		public void ApplyDirectionRelief(int amount) {
			int dirStart = DirectionFatigue;
			DirectionFatigue -= amount;

			// The clamp applies only when fatigue actually dropped. With start 5, minimum 3 and
			// relief 4, the value falls to 1, and Math.Min(5, 3) then restores it to 3. If the
			// start is already below the minimum, say 2, the result is Math.Min(2, 3) = 2, so it
			// never rises. A negative amount raises fatigue and skips the clamp.
			if(DirectionFatigue < dirStart && DirectionFatigue < MinimumDirectionFatigue) {
				Log.Warning ("Pitcher's direction fatigue would have been less than their minimum: " + MinimumDirectionFatigue);
				DirectionFatigue = Math.Min(dirStart, MinimumDirectionFatigue);
			}
		}
		public void ApplyLocationRelief(int amount) {
			int locationStart = LocationFatigue;
			LocationFatigue -= amount;

			if(LocationFatigue < locationStart && LocationFatigue < MinimumLocationFatigue) {
				Log.Warning ("Pitcher's location fatigue would have been less than their minimum: " + MinimumLocationFatigue);
				LocationFatigue = Math.Min(locationStart, MinimumLocationFatigue);
			}
		}

		/// <summary>
		/// Parameters come location first, then direction. Existing fatigue is raised to the new
		/// floors only when the flag is set; otherwise it can stay below them.
		/// </summary>
		public void SetMinimumFatigue(int location, int direction, bool updateFatigueIfLessThanMinimum) {
			MinimumDirectionFatigue = direction;
			MinimumLocationFatigue = location;

			if(updateFatigueIfLessThanMinimum) {
				if(DirectionFatigue < MinimumDirectionFatigue) {
					DirectionFatigue = MinimumDirectionFatigue;
				}
				if(LocationFatigue < MinimumLocationFatigue) {
					LocationFatigue = MinimumLocationFatigue;
				}
			}
		}

		public void AdjustFielding(int adjustment) {
			Fielding = Fielding + adjustment;
		}

		public void SetFielding(int amount) {
			Fielding = amount;
		}

		/// <summary>
		/// Unless allowLessThanMinimum is true, each value is raised to its floor; for example,
		/// location 1 with a minimum of 2 becomes 2. No upper limit is applied here.
		/// </summary>
		public void SetFatigue(int location, int direction, bool allowLessThanMinimum = false) {
			if(!allowLessThanMinimum) {
				location = Math.Max(MinimumLocationFatigue, location);
				direction = Math.Max(MinimumDirectionFatigue, direction);
			}

			LocationFatigue = location;
			DirectionFatigue = direction;
		}
	}
}
