/*
 * Pitcher definition that, after the shared player fields, reads the ace pitch location, the ace
 * pitch direction and the pitcher type from the JSON. Each is parsed into its enum by name.
 * Starting or relief status is derived from Position.
 */
using System;
using Boomlagoon.JSON;

namespace Handelabra.Bot9.Engine.Model
{
	public class PitcherCardDefinition : PlayerCardDefinition
	{
		public Location AcePitchLocation { get; private set; }

		public Direction AcePitchDirection { get; private set; }

		public PitcherType PitcherType { get; private set; }

		public bool IsStartingPitcher {
			get { return this.Position == Position.StartingPitcher; }
		}
		public bool IsReliefPitcher {
			get { return this.Position == Position.ReliefPitcher; }
		}

		public PitcherCardDefinition() {}
		public PitcherCardDefinition(string identifier) : base(CardType.Pitcher, identifier) {}
		public PitcherCardDefinition(JSONObject jsonObject) : base(jsonObject, CardType.Pitcher) {}

		public override void LoadJSON (JSONObject jsonObject)
		{
			base.LoadJSON(jsonObject);

			// All three keys are requested as required, and .Value throws if a helper returns
			// null, so every pitcher entry needs them.
			AcePitchLocation = GetLocation(jsonObject, "acePitchLocation", false).Value;
			AcePitchDirection = GetDirection(jsonObject, "acePitchDirection", false).Value;
			PitcherType = GetPitcherType(jsonObject, "pitcherType", false).Value;
		}

		private Location? GetLocation(JSONObject jsonObject, string locationKey, bool isOptional) {
			var loc = GetString(jsonObject, locationKey, isOptional, false);
			if(loc != null) {
				// Enum.Parse here is case-sensitive and throws on a name that is not a member of
				// the enum.
				return (Location)Enum.Parse(typeof(Location), loc);
			}
			return null;
		}

		private Direction? GetDirection(JSONObject jsonObject, string directionKey, bool isOptional) {
			var d = GetString(jsonObject, directionKey, isOptional, false);
			if(d != null) {
				return (Direction)Enum.Parse(typeof(Direction), d);
			}
			return null;
		}

		private PitcherType? GetPitcherType(JSONObject jsonObject, string pitcherTypeKey, bool isOptional) {
			var t = GetString(jsonObject, pitcherTypeKey, isOptional, false);
			if(t != null) {
				return (PitcherType)Enum.Parse(typeof(PitcherType), t);
			}
			return null;
		}
	}
}
