/*
 * Player definition shared by batters and pitchers. LoadJSON adds handedness, position, a rookie
 * flag and a flat list of ability definitions to the base card fields. Red, white, double and
 * trait abilities are optional single entries. The specials array is required and may add several
 * Special entries. The typed getters filter that list and take the first match, and
 * FindAbilityDefinition maps an AbilityType onto them.
 */
using System;
using Boomlagoon.JSON;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
	public class PlayerCardDefinition : CardDefinition
	{
		private List<AbilityDefinition> _abilities;

		public Handedness Handedness { get; private set; }

		/// <summary>
		/// These getters need LoadJSON to have run, since _abilities is only assigned there and
		/// Where on a null list throws.
		/// </summary>
		public AbilityDefinition RedAbility {
			get {
				return _abilities.Where(a => a.AbilityType == AbilityType.Red).FirstOrDefault();
			}
		}

		public AbilityDefinition WhiteAbility {
			get {
				return _abilities.Where(a => a.AbilityType == AbilityType.White).FirstOrDefault();
			}
		}

		public AbilityDefinition DoubleAbility {
			get {
				return _abilities.Where(a => a.AbilityType == AbilityType.Double).FirstOrDefault();
			}
		}

		public IEnumerable<AbilityDefinition> SpecialAbilities {
			get {
				return _abilities.Where(a => a.AbilityType == AbilityType.Special);
			}
		}

		public IEnumerable<AbilityDefinition> Abilities {
			get {
				return _abilities;
			}
		}

		public AbilityDefinition Trait {
			get {
				return _abilities.Where(a => a.AbilityType == AbilityType.Trait).FirstOrDefault();
			}
		}

		public bool IsRookie { get; private set; }

		public Position Position { get; private set; }
		
		public PlayerCardDefinition() {}
		public PlayerCardDefinition(CardType cardType, string identifier) : base(cardType, identifier) {}
		public PlayerCardDefinition(JSONObject jsonObject, CardType cardType) : base(jsonObject, cardType) {}

		public override void LoadJSON (JSONObject jsonObject)
		{
			base.LoadJSON(jsonObject);

			// Handedness and Position are assigned only when a value comes back; otherwise they
			// keep their enum defaults.
			var h = GetHandedness(jsonObject, "handedness", false);
			if (h != null) {
				Handedness = h.Value;
			}

			_abilities = GetAbilities(jsonObject);

			var pos = GetPosition(jsonObject, "position", false);
			if(pos != null) {
				Position = pos.Value;
			}

			// The rookie flag is optional.
			IsRookie = GetBoolean(jsonObject, "rookie", true, false);
		}

		protected List<AbilityDefinition> GetAbilities(JSONObject jsonObject) {
			var redAbility = GetAbilityDefinition(jsonObject, "redAbility", true);
			var whiteAbility = GetAbilityDefinition(jsonObject, "whiteAbility", true);
			var doubleAbility = GetAbilityDefinition(jsonObject, "doubleAbility", true);
			var specials = GetSpecials(jsonObject);
			var trait = GetAbilityDefinition(jsonObject, "trait", true);

			// The list order is red, white, double, trait, then specials in array order.
			// PlayerCard's constructor walks this list, so with several specials only the last one
			// becomes its SpecialAbility.
			var list = new List<AbilityDefinition>();
			if(redAbility != null) {
				list.Add (redAbility);
			}
			if(whiteAbility != null) {
				list.Add (whiteAbility);
			}
			if(doubleAbility != null) {
				list.Add (doubleAbility);
			}
			if(trait != null) {
				list.Add (trait);
			}
			list.AddRange(specials);

			return list;
		}

		protected IEnumerable<AbilityDefinition> GetSpecials(JSONObject jsonObject) {
			var abilities = GetArray(jsonObject, "specials");
			var list = new List<AbilityDefinition>();
			if(abilities != null) {
				foreach(var abilityJsonValue in abilities) {
					var abilityJson = abilityJsonValue.Obj;
					var ability = new AbilityDefinition(Identifier, AbilityType.Special, abilityJson);
					list.Add(ability);
				}
			}
			else {
				// A null specials array fails the whole load; an empty array is accepted and adds
				// nothing.
				throw new Exception(Identifier + " did not provide a list of special abilities.");
			}
			return list;
		}

		protected Position? GetPosition(JSONObject jsonObject, string positionKey, bool isOptional) {
			var pos = GetString(jsonObject, positionKey, isOptional, false);
			if(pos != null) {
				// The name must match a Position member exactly, or Enum.Parse throws.
				return (Position)Enum.Parse(typeof(Position), pos);
			}
			return null;
		}

		public override AbilityDefinition FindAbilityDefinition (AbilityType type)
		{
			if(type == AbilityType.Red) {
				return RedAbility;
			}
			if(type == AbilityType.White) {
				return WhiteAbility;
			}
			if(type == AbilityType.Double) {
				return DoubleAbility;
			}
			if(type == AbilityType.Special) {
				// Only the first special is returned; the rest are reachable through
				// SpecialAbilities.
				return SpecialAbilities.FirstOrDefault();
			}
			if(type == AbilityType.Trait) {
				return Trait;
			}
			return null;
		}

	}
}
