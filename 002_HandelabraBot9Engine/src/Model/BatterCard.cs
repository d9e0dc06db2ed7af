/*
 * Runtime state of a batter card: a Speed value starting at zero, on top of the shared player
 * card, with its definition rebuilt from the embedded card list after deserialization.
 */
using System;

namespace Handelabra.Bot9.Engine.Model
{
	/// <summary>
	/// Concrete Player Card for Batters.
	/// Does not Override any Card methods yet.
	/// </summary>
	[Serializable]
	public class BatterCard : PlayerCard<BatterCardDefinition>, System.Runtime.Serialization.IDeserializationCallback
	{
		public BatterCard(BatterCardDefinition definition, Team team) : base(definition, team) {}

		public int Speed { get; private set; }

		public void AdjustSpeed(int adjustment) {
			Speed = Speed + adjustment;
		}

		public void SetSpeed(int amount) {
			Speed = amount;
		}

		void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(System.Object sender)
		{
			// The definition is not serialized, so an empty BatterCardDefinition is set first and
			// then filled by type and identifier.
			CardDefinition = new BatterCardDefinition();
			PlayerCardDefinition.LoadCardByIdentifier(CardType, Identifier);
		}
	}
}
