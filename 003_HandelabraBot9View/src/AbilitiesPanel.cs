/*
 * Builds one ability box per ability type a card has as children of this object, and can later
 * prune them down to the abilities earned this pitch. ConfigureWithCard either rebuilds from
 * scratch through Clear and AddAbilityBox, or, when asked for available-only boxes while boxes
 * already exist, removes unavailable ones in place through UpdateToOnlyAvailableWithCard. _boxes
 * records every box created so both paths can destroy them. Trait boxes use their own prefab and
 * are kept whether or not they were earned.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;

namespace Handelabra.Bot9.View
{
	public class AbilitiesPanel : MonoBehaviour
	{
		public RectTransform AbilityBoxPrefab;
        public RectTransform TraitBoxPrefab;

		/// <summary>
		/// Components of the boxes this panel instantiated; every entry is destroyed and dropped
		/// together by Clear or pruning.
		/// </summary>
		private List<AbilityBox> _boxes = new List<AbilityBox>();

		void Start ()
		{
		}

		void Update ()
		{
		}

        /// <summary>
        /// The pruning path only removes boxes and never adds them, so it relies on an earlier full
        /// build having created every box that could still be needed.
        /// </summary>
        public void ConfigureWithCard(CardController card, bool onlyAvailable)
        {
            if (onlyAvailable && this._boxes.Count > 0) {
                UpdateToOnlyAvailableWithCard(card);
            } else {
                Clear();
                // Boxes are instantiated in this order, so this array sets their sibling order
                // under the panel.
                var abilityTypes = new AbilityType[] { AbilityType.Red, AbilityType.White, AbilityType.Double, AbilityType.Special, AbilityType.Trait };
                if (card.Card.CardType == CardType.Support) {
                    abilityTypes = new AbilityType[] { AbilityType.HomeInfluence, AbilityType.AwayInfluence };
                }

				foreach (var type in abilityTypes) {
					AddAbilityBox(card, type, onlyAvailable);
				}
			}
		}

        /// <summary>
        /// Removal is collected into a second list first, because removing from _boxes while the
        /// foreach enumerates it would throw.
        /// </summary>
        public void UpdateToOnlyAvailableWithCard(CardController card)
        {
            var boxesToRemove = new List<AbilityBox>();
            foreach (var box in this._boxes)
            {
                var abilityType = box.Ability.AbilityType;

                // Types the card has no controllers for are left alone, as are trait boxes.
                if (card.AbilityControllers.ContainsKey(abilityType)) {
                    // Only the first controller for a type decides availability, matching
                    // AddAbilityBox.
                    var abilityController = card.AbilityControllers[abilityType].FirstOrDefault();
                    if (abilityController != null && abilityType != AbilityType.Trait && !card.GameController.HasBeenEarnedThisPitch(abilityController)) {
                        boxesToRemove.Add(box);
                    }
                }
            }

            foreach (var box in boxesToRemove)
            {
                this._boxes.Remove(box);
                Destroy(box.gameObject);
            }
        }

		public void Clear()
		{
			foreach (var b in this._boxes)
			{
				Destroy(b.gameObject);
			}

			this._boxes.Clear();
		}

		private void AddAbilityBox(CardController card, AbilityType type, bool onlyAvailable)
		{
            var prefab = AbilityBoxPrefab;
            if (type == AbilityType.Trait) {
                prefab = TraitBoxPrefab;
            }

            if (card.AbilityControllers.ContainsKey(type))
            {
				// Okay, it's an ability type that the card has. But it's possible there may be no Ability for that
				// type actually available, in which case we don't want to add an AbilityBox for it.
                var abilityController = card.AbilityControllers[type].FirstOrDefault();
                // A box is made when the type has a controller and either all boxes are wanted,
                // the type is Trait, or the controller was earned this pitch; for example, with
                // onlyAvailable true an unearned Red ability gets no box.
                if (abilityController != null && (!onlyAvailable || type == AbilityType.Trait || card.GameController.HasBeenEarnedThisPitch(abilityController))) {
					var box = Instantiate(prefab, this.transform);
					box.name = "Ability Box " + type;
					// Scale is reset to one so the box keeps its prefab size whatever the parent's
					// scale.
					box.localScale = Vector3.one;

					var ability = box.GetComponent<AbilityBox>();
					ability.ConfigureWithAbility(abilityController.Ability);

					box.gameObject.SetActive(true);

					this._boxes.Add(ability);
				}
			}
		}
	}
}
