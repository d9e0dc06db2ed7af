/*
 * Base Unity component that shows an ability as clickable buttons. Subclasses override Show and
 * UpdateDisplay, which do nothing here, and typically create buttons through ShowSingleButton.
 * That method instantiates ButtonPrefab under ButtonParent and records the result in _buttons.
 * Hide and UpdateAbilityUsability then act on every recorded button, so only buttons made through
 * ShowSingleButton are cleaned up or refreshed.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class AbilityView : MonoBehaviour
    {
        public RectTransform ButtonParent;
        public RectTransform ButtonPrefab;

        /// <summary>
        /// Unity does not serialize this field; it is assigned at runtime by
        /// AbilityViewFactory.GetViewForAbility.
        /// </summary>
        [System.NonSerialized]
        public GameViewController GameViewController;

        /// <summary>
        /// Buttons made by ShowSingleButton that are still alive; Hide empties it.
        /// </summary>
        protected List<AbilityButton> _buttons = new List<AbilityButton>();

        public virtual void Show(AbilityActivation activation, System.Action proceedCallback)
        {
            // Do nothing
        }

        public virtual void UpdateDisplay(AbilityActivation activation)
        {
            // Do nothing
        }

        public virtual void Hide(AbilityActivation activation)
        {
            // Destroys each spawned button's whole GameObject, then clears the list so a second
            // Hide finds nothing.
            foreach (AbilityButton button in _buttons)
            {
                Debug.Log("Destroying button " + button.name);
                Destroy(button.gameObject);
            }

            _buttons.Clear();
        }

        // Helper function: Updates buttons that are enabling/disabling ability controllers
        public virtual void UpdateAbilityUsability(ChangeAbilityUsabilityAction action)
        {
            // Every tracked button receives the same value, computed from the action's controller:
            // interactable only if that controller's team is the local player and it can be used
            // now.
            foreach (AbilityButton button in _buttons)
            {
                var abilityController = action.AbilityController;
                button.Button.interactable = abilityController.Team.IsLocalPlayer && abilityController.CanBeUsedNow();
            }
        }

        protected AbilityButton ShowSingleButton(string text, AbilityActivation activation, float xOffset, float yOffset, System.Action proceedCallback)
        {
            // Spawn in a new button for this ability
            var button = Instantiate(ButtonPrefab, ButtonParent);
            // Named after the label so each spawned button is identifiable in the hierarchy and in
            // Hide's log line.
            button.name = "Ability " + text;
            button.localScale = Vector3.one;
            button.gameObject.SetActive(true);
            AbilityButton abilityButton = button.GetComponent<AbilityButton>();
            _buttons.Add(abilityButton);

            abilityButton.Configure(text, proceedCallback);
            // The button can only be clicked by the local player, and only while the ability is
            // usable.
            abilityButton.Button.interactable = activation.Team.IsLocalPlayer && activation.IsAbilityUsable();

            // Determine position
            abilityButton.transform.localPosition += Vector3.up * yOffset;
            // Offsets are added to the prefab's own local position. For example, xOffset 100 and
            // yOffset 50 on a pitcher's ability move it 100 left and 50 up. A card that is neither
            // pitcher nor batter gets only the vertical shift.
            if (activation.AbilityController.CardController.IsPitcher)
            {
                // Pitcher ability - setup on the left
                abilityButton.transform.localPosition += Vector3.left * xOffset;
            }
            else if (activation.AbilityController.CardController.IsBatter)
            {
                // Batter ability - setup on the right
                abilityButton.transform.localPosition += Vector3.right * xOffset;
            }

            return abilityButton;
        }
    }
}
