using System;
using Boomlagoon.JSON;
using System.Collections.Generic;
using System.Linq;


namespace Handelabra.Bot9.Engine.Model
{
	/// <summary>
	/// Cards form the core pieces of a deckbuilding game.
	/// 
	/// They are the basic unit of the game that the players have power over, choosing when they are acquired, played, or later discarded.
	/// 
	/// Cards are defined by their definition, which is given in the constructor.
	/// </summary>
	[Serializable]
	public class Card<T> : ICard, System.Runtime.Serialization.IDeserializationCallback where T : CardDefinition, new()
	{
		/// <summary>
		/// The card's definition, which cannot be undefined.
		/// </summary>
		[NonSerialized]
		private CardDefinition _definition;
		/// <summary>
		/// Never null once read: after deserialization, or whenever the field is empty, the
		/// definition is rebuilt from the embedded card list using CardType and Identifier.
		/// </summary>
		public CardDefinition CardDefinition {
			get {
				if (_definition == null)
				{
					LoadDefinition();
				}
				return _definition;
			}
			protected set { _definition = value; }
		}

		public CardType CardType { get; private set; }

		/// <summary>
		/// The terse, never-player-facing, all-lowercase but not necessarily unique string identifier for the card.
		/// </summary>
		/// <value>The identifier.</value>
		public string Identifier { get; private set; }

		/// <summary>
		/// Gets the player-facing title, the single most-identifiable UI element. 
		/// This is denormalised from CardDefinition for ease of access.
		/// </summary>
		/// <value>The title.</value>
		public string Title
		{
			get { return CardDefinition.Title; }
		}

		/// <summary>
		/// Whether this card has been ejected from the game.
		/// </summary>
		/// <value><c>true</c> if this instance is ejected; otherwise, <c>false</c>.</value>
		public bool IsEjected { get; protected set; }
		public bool IsBenched { get; protected set; }
		
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Handelabra.Bot9.Engine.Model.Card`1"/> class.
		/// </summary>
		/// <param name="definition">Definition of the card.</param>
		public Card(T definition)
		{
			// CardType and Identifier are copied off the definition because they are the only key
			// that can rebuild it after deserialization.
			_definition    = definition;   
			CardType   = definition.CardType;
			Identifier = definition.Identifier;
		}

		/// <summary>
		/// The definition is not serialized, so it is reloaded here from CardType and Identifier,
		/// which are serialized.
		/// </summary>
		void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(System.Object sender)
		{
			LoadDefinition();
		}

		/// <summary>
		/// Builds a fresh T and fills it from the card list, so any state set on the old definition
		/// object is lost.
		/// </summary>
		private void LoadDefinition()
		{
			_definition = new T();
			_definition.LoadCardByIdentifier(CardType, Identifier);
		}
		
		public override string ToString ()
		{
			// Reading Title here may trigger a definition reload if the definition is unset.
			return string.Format ("[Card: Identifier={0}, Title={1}, IsEjected={2}]", Identifier, Title, IsEjected);
		}
		
		/// <summary>
		/// Move this card to the Ejected Zone.
		/// </summary>
		public void Eject()
		{
			IsEjected = true;
		}

		public void Bench() {
			IsBenched = true;
		}
	}


	[Serializable]
	public class PlayerCard<T> : Card<PlayerCardDefinition>, IPlayerCard where T : PlayerCardDefinition, new() {
		public PlayerCard(T definition, Team team) : base(definition)
		{
			if(PlayerCardDefinition == null) {
				throw new Exception("PlayerCard has no PlayerCardDefinition: " + this);
			}

			// A Switch hitter starts with no ActiveHandedness (null) until SetHandedness picks a
			// side; others take the fixed hand from the definition.
			if(PlayerCardDefinition.Handedness != Handedness.Switch) {
				ActiveHandedness = PlayerCardDefinition.Handedness;
			}

			if(PlayerCardDefinition.Abilities == null) {
				throw new Exception("PlayerCard's definition has no abilities: " + PlayerCardDefinition);
			}

			// One Ability slot per type; if a definition held several specials, each later one
			// replaces the one before, so only the last is kept.
			foreach(var ability in PlayerCardDefinition.Abilities) {
				
				if(ability.AbilityType == AbilityType.Red) {
					RedAbility = new Ability(this, ability);
				}
				else if(ability.AbilityType == AbilityType.White) {
					WhiteAbility = new Ability(this, ability);
				}
				else if(ability.AbilityType == AbilityType.Double) {
					DoubleAbility = new Ability(this, ability);
				}
				else if(ability.AbilityType == AbilityType.Special) {
					SpecialAbility = new Ability(this, ability);
				}
				else if(ability.AbilityType == AbilityType.Trait) {
					Trait = new Ability(this, ability);
				}
			}

			Team = team;
		}

		public Handedness? ActiveHandedness {
			get;
			private set;
		}

		public Ability RedAbility {
			get;
			private set;
		}

		public Ability WhiteAbility {
			get;
			private set;
		}

		public Ability DoubleAbility {
			get;
			private set;
		}

		public Ability SpecialAbility {
			get;
			private set;
		}

		public Ability Trait {
			get;
			private set;
		}

		private List<AbilityType> _chooseAnyTypes;
		public IEnumerable<AbilityType> ChooseAnyTypes {
			get {
				return _chooseAnyTypes;
			}
		}

		public int ChooseAnyCount {
			get;
			private set;
		}

		/// <summary>
		/// Throws if the card has no red ability, since RedAbility is then null; a null usable
		/// count reads as 0.
		/// </summary>
		public int RedAbilityCount {
			get {
				return RedAbility.TotalUsableCount ?? 0;
			}
		}

		/// <summary>
		/// Throws if the card has no white ability; a null usable count reads as 0.
		/// </summary>
		public int WhiteAbilityCount {
			get {
				return WhiteAbility.TotalUsableCount ?? 0;
			}
		}

		public Team Team {
			get;
			private set;
		}

		public PlayerCardDefinition PlayerCardDefinition
		{
			get {
				return CardDefinition as PlayerCardDefinition;
			}
		} 

		public void AdjustAbilityCount(AbilityType type, int amount) {
			var ability = FindAbility(type);
			if(ability != null) {
				ability.AdjustCount(amount);
			}
		}

		/// <summary>
		/// A null types list clears the choices, but a null amount leaves ChooseAnyCount as it was.
		/// </summary>
		public void SetChooseAny(IEnumerable<AbilityType> types, int? amount) {
			if(types != null) {
				_chooseAnyTypes = types.ToList();
			}
			else {
				_chooseAnyTypes = null;
			}

			if(amount.HasValue) {
				ChooseAnyCount = amount.Value;
			}
		}

		/// <summary>
		/// No bounds check, so the count can go negative.
		/// </summary>
		public void AdjustChooseAny(int amount) {
			ChooseAnyCount = ChooseAnyCount + amount;
		}

		public void SetAbilityCount(AbilityType type, int amount) {
			var ability = FindAbility(type);
			if(ability != null) {
				ability.SetCount(amount);
			}
		}

		/// <summary>
		/// The trait count is not reset here, only the four ability slots and the choose-any state.
		/// </summary>
		public void ResetAbilityCounts() {
			ResetAbilityCount(RedAbility);
			ResetAbilityCount(WhiteAbility);
			ResetAbilityCount(DoubleAbility);
			ResetAbilityCount(SpecialAbility);
		
			ResetChooseAnyCount();
		}

		public void ResetChooseAnyCount() {
			_chooseAnyTypes = null;
			ChooseAnyCount = 0;
		}

		private void ResetAbilityCount(Ability ability) {
			if(ability != null) {
				ability.ResetCount();
			}
		}

		/// <summary>
		/// Returns null for types a player card never holds, such as the influence types, so
		/// callers must check.
		/// </summary>
		public Ability FindAbility(AbilityType type) {
			switch(type) {
				case AbilityType.Red: return RedAbility;
				case AbilityType.White: return WhiteAbility;
				case AbilityType.Double: return DoubleAbility;
				case AbilityType.Special: return SpecialAbility;
				case AbilityType.Trait: return Trait;
				default: return null;
			}
		}

		public bool IsAbilityAvailable(AbilityType type) {
			var ability = FindAbility(type);
			return ability != null && ability.AbilityStatus == AbilityStatus.Available;
		}

		/// <summary>
		/// Only a Switch player may change hands; for others the call is logged and ignored.
		/// </summary>
		public void SetHandedness(Handedness handedness) {
			if(PlayerCardDefinition.Handedness == Handedness.Switch) {
				ActiveHandedness = handedness;
			}
			else {
				Log.Warning("Tried to change the handedness of a non-Switch player to " + handedness + ". ActiveHandedness was not changed.");
			}
		}

		public void SetTeam(Team team) {
			Team = team;
		}
	}
}
