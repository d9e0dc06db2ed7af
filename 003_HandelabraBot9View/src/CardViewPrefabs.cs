using UnityEngine;
using Handelabra.Bot9.View;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
	/// <summary>
	/// This class is a container for Prefab GameObjects that can be
	/// instantiated by the higher-level view classes.
	/// </summary>
	[CreateAssetMenu]
	public class CardViewPrefabs : ScriptableObject {
		/// <summary>
		/// Prefabs are assigned in the asset inspector; unassigned fields stay null.
		/// </summary>
		public CardView FullPlayerCardFrontPrefab;
		public CardView FullPlayerCardBackPrefab;
		public CardView FullSupportCardFrontPrefab;
		public CardView FullSupportCardBackPrefab;
	}
}
