/*
 * Each kind of button lives in a dictionary keyed by what it acts on, so an Add call for a key
 * that is already present reuses that button instead of instantiating another from its prefab
 * under ButtonParent. Reroll and adjust buttons track uses per AbilityController through AddUses
 * and SetUsesForAbility, while set-value buttons only count uses as they are added and removed.
 * Each Remove method destroys the button and drops its key once NumberOfUses is zero or less. Die
 * highlights follow the same create-once pattern, keyed by the die object and parented to its
 * transform.
 */
using System;
using System.Collections.Generic;
using DiceMaster;
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    /// <summary>
    /// Holds the buttons that abilities put beside the dice: one reroll button per die, one
    /// adjust button per die and amount, and one set-value button per die and value. Several
    /// abilities can share a button; it is removed once no uses are left.
    /// </summary>
    public class DiceUIPanel : MonoBehaviour
    {
        /// <summary>
        /// Passed to each new reroll button's Configure; HighlightDie uses the box it is given
        /// instead.
        /// </summary>
        public DiceBox DiceBox;
        public float SetDieValueButtonOffset;

        public Transform ButtonParent;
        public RerollDieButton RerollDieButtonPrefab;
        public AdjustDieButton AdjustDieButtonPrefab;
        public SetDieValueButton SetDieValueButtonPrefab;
        public GameObject HighlightPrefab;

        /// <summary>
        /// Keyed by die type alone, so a second ability offering a reroll of the same die adds its
        /// uses to the existing button.
        /// </summary>
        private Dictionary<DieType, RerollDieButton> _rerollButtons = new Dictionary<DieType, RerollDieButton>();
        /// <summary>
        /// Keyed by die type and amount, so +1 and -1 on the same die are separate buttons, while
        /// two abilities offering +1 on it share one.
        /// </summary>
        private Dictionary<(DieType, int), AdjustDieButton> _adjustButtons = new Dictionary<(DieType, int), AdjustDieButton>();
        private Dictionary<(DieType, int), SetDieValueButton> _setDieValueButtons = new Dictionary<(DieType, int), SetDieValueButton>();
        /// <summary>
        /// Keyed by the die component itself and holding the spawned object, so turning the
        /// highlight off destroys exactly that instance.
        /// </summary>
        private Dictionary<Dice, GameObject> _highlights = new Dictionary<Dice, GameObject>();

        /// <summary>
        /// Repeating a request has no effect: turning on a highlighted die or turning off an
        /// unhighlighted one does nothing, so there is at most one highlight per die.
        /// </summary>
        public void HighlightDie(DiceBox diceBox, DieType dieType, bool on)
        {
            Dice die = diceBox.GetDie(dieType);
            // A die type the box has no die for is ignored.
            if (die == null)
            {
                return;
            }
            GameObject highlight;
            bool hasHighlight = _highlights.TryGetValue(die, out highlight);
            if (on && !hasHighlight)
            {
                _highlights[die] = Instantiate(HighlightPrefab, die.transform);
            }
            else if (!on && hasHighlight)
            {
                Destroy(highlight);
                _highlights.Remove(die);
            }
        }

        public void AddReroll(AbilityController ability, IDie die, bool enabled, int uses, Action<IDie> callback)
        {
            RerollDieButton button;
            if (!_rerollButtons.TryGetValue(die.DieType, out button))
            {
                button = Instantiate(RerollDieButtonPrefab, ButtonParent);
                // Configure runs only when the button is created, so the die and box it is bound
                // to are those of the first call.
                button.Configure(die, DiceBox);
                _rerollButtons[die.DieType] = button;
            }
            button.AddUses(ability, uses, callback);
            // Set on every call, so the latest caller's enabled flag applies to the shared button,
            // including uses added earlier by other abilities.
            button.Button.interactable = enabled;
            button.gameObject.SetActive(true);
        }

        /// <summary>
        /// Does nothing when no button exists for the die type. Setting uses to zero here leaves
        /// the button in place; only RemoveReroll destroys it.
        /// </summary>
        public void UpdateReroll(AbilityController ability, DieType dieType, int uses)
        {
            RerollDieButton button;
            if (_rerollButtons.TryGetValue(dieType, out button))
            {
                button.SetUsesForAbility(ability, uses);
            }
        }

        public void RemoveReroll(AbilityController ability, DieType dieType)
        {
            RerollDieButton button;
            if (_rerollButtons.TryGetValue(dieType, out button))
            {
                // This ability's uses are set to zero first, and the button is destroyed only if
                // NumberOfUses then reports none left; otherwise it stays for the remaining uses.
                button.SetUsesForAbility(ability, 0);
                if (button.NumberOfUses <= 0)
                {
                    Destroy(button.gameObject);
                    _rerollButtons.Remove(dieType);
                }
            }
        }

        public void AddAdjustment(AbilityController ability, IDie die, int adjustment, bool useWhiteStyle, bool enabled, int uses, Action<int> callback)
        {
            AdjustDieButton button;
            if (!_adjustButtons.TryGetValue((die.DieType, adjustment), out button))
            {
                button = Instantiate(AdjustDieButtonPrefab, ButtonParent);
                button.Configure(adjustment);
                // The style is chosen only at creation, so a later call with a different
                // useWhiteStyle does not restyle a shared button.
                SetStyle(button, useWhiteStyle);
                _adjustButtons[(die.DieType, adjustment)] = button;
            }
            button.AddUses(ability, uses, callback);
            button.Button.interactable = enabled;
            button.gameObject.SetActive(true);
        }

        public void UpdateAdjustment(AbilityController ability, DieType dieType, int adjustment, int uses)
        {
            AdjustDieButton button;
            if (_adjustButtons.TryGetValue((dieType, adjustment), out button))
            {
                button.SetUsesForAbility(ability, uses);
            }
        }

        public void RemoveAdjustment(AbilityController ability, DieType dieType, int adjustment)
        {
            AdjustDieButton button;
            if (_adjustButtons.TryGetValue((dieType, adjustment), out button))
            {
                button.SetUsesForAbility(ability, 0);
                if (button.NumberOfUses <= 0)
                {
                    Destroy(button.gameObject);
                    _adjustButtons.Remove((dieType, adjustment));
                }
            }
        }

        /// <summary>
        /// An existing button only gains a use with this callback; its style and position stay as
        /// first set, so xOffset and yOffset only place a new button.
        /// </summary>
        public void AddSetDieValue(IDie die, int value, bool useWhiteStyle, float xOffset, float yOffset, bool enabled, Action<int> callback)
        {
            SetDieValueButton button;
            if (_setDieValueButtons.TryGetValue((die.DieType, value), out button))
            {
                button.AddUse(callback);
            }
            else
            {
                button = Instantiate(SetDieValueButtonPrefab, ButtonParent);
                button.ConfigureWithDieValue(value, callback);
                SetStyle(button, useWhiteStyle);
                button.transform.localPosition = new Vector3(xOffset, yOffset, 0);
                _setDieValueButtons[(die.DieType, value)] = button;
            }
            button.Button.interactable = enabled;
            button.gameObject.SetActive(true);
        }

        public void RemoveSetDieValue(IDie die, int value, bool useWhiteStyle)
        {
            SetDieValueButton button;
            if (_setDieValueButtons.TryGetValue((die.DieType, value), out button))
            {
                // Takes away one use, whichever caller added it; the button goes once NumberOfUses
                // is zero or below.
                button.RemoveUse();
                if (button.NumberOfUses <= 0)
                {
                    Destroy(button.gameObject);
                    _setDieValueButtons.Remove((die.DieType, value));
                }
            }
        }

        private void SetStyle(AbilityButton button, bool useWhiteStyle)
        {
            if (useWhiteStyle)
            {
                button.UseWhiteStyle();
            }
            else
            {
                button.UseRedStyle();
            }
        }
    }
}
