/*
 * Batter definition that only fixes the card type; the parameterless constructor leaves it empty
 * so it can be loaded by identifier later.
 */
using System;
using Boomlagoon.JSON;

namespace Handelabra.Bot9.Engine.Model
{
	/// <summary>
	/// Definition for a Batter card.
	/// </summary>
	[Serializable]
	public class BatterCardDefinition : PlayerCardDefinition
	{
		public BatterCardDefinition() {}
		public BatterCardDefinition(string identifier) : base(CardType.Batter, identifier) {}
		public BatterCardDefinition(JSONObject jsonObject) : base(jsonObject, CardType.Batter) {}
	}
}
