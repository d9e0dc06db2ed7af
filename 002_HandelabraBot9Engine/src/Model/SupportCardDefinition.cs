/*
 * Support definition that adds a subtitle and two optional influence abilities, read from the
 * homeInfluence and awayInfluence keys.
 */
using System;
using Boomlagoon.JSON;

namespace Handelabra.Bot9.Engine.Model
{
	public class SupportCardDefinition : CardDefinition
	{
		public AbilityDefinition HomeInfluenceDefinition { get; private set; }
		public AbilityDefinition AwayInfluenceDefinition { get; private set; }
		public string Subtitle { get; private set; }

		public SupportCardDefinition() {}
		public SupportCardDefinition(string identifier) : base(CardType.Support, identifier) {}
		public SupportCardDefinition(JSONObject jsonObject) : base(jsonObject, CardType.Support) {}

		public override void LoadJSON (JSONObject jsonObject)
		{
			base.LoadJSON(jsonObject);
			Subtitle = GetString(jsonObject, "subtitle", false);
			HomeInfluenceDefinition = GetAbilityDefinition(jsonObject, "homeInfluence", true);
			AwayInfluenceDefinition = GetAbilityDefinition(jsonObject, "awayInfluence", true);
		}

		public override AbilityDefinition FindAbilityDefinition (AbilityType type) 
		{
			// A missing influence returns null here.
			if(type == AbilityType.HomeInfluence) {
				return HomeInfluenceDefinition;
			}
			else if(type == AbilityType.AwayInfluence) {
				return AwayInfluenceDefinition;
			}
			// Any other type, including the player ability types, throws here rather than
			// returning null as the base class does.
			throw new Exception("SupportCardDefinition.FindAbilityDefinition() Could not find ability: " + type);
		}
	}
}
