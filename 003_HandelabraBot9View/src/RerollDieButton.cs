/*
 * Lets one die's reroll button collect uses granted by several abilities. Configure must come
 * first, to bind the die and the dice box and to hook up the click. AddUses and SetUsesForAbility
 * keep a per-ability count in _usageCounts and change the shared NumberOfUses by the same amount,
 * while _callbacks keeps each ability's latest callback. A click prepares a die in the dice box
 * and invokes the callback of the ability with the highest AbilityType. Clicking does not itself
 * lower any count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Handelabra.Bot9.View
{
    public class RerollDieButton : AbilityButton
    {
        [NonSerialized] private IDie _die;
        [NonSerialized] private Dictionary<AbilityController, Action<IDie>> _callbacks = new Dictionary<AbilityController, Action<IDie>>();
        [NonSerialized] private Dictionary<AbilityController, int> _usageCounts = new Dictionary<AbilityController, int>();

        private DiceBox _diceBox;

        public RerollDieButton()
        {
        }

        public void Configure(IDie die, DiceBox diceBox)
        {
            _die = die;
            _diceBox = diceBox;
            this.Button.onClick.AddListener(Clicked);
            this.NumberOfUses = 0;
            this.UpdateDisplay();
        }


        public void AddUses(AbilityController ability, int numUses, Action<IDie> callback)
        {
            this.NumberOfUses += numUses;
            // A later call for the same ability replaces its earlier callback.
            _callbacks[ability] = callback;
            // Counts add up per ability. For example, an ability holding 1 use that adds 2 ends
            // with 3, and the total rises by 2.
            int newUses = numUses;
            if (_usageCounts.ContainsKey(ability))
            {
                newUses += _usageCounts[ability];
            }
            _usageCounts[ability] = newUses;
            this.UpdateDisplay();
        }

        public void SetUsesForAbility(AbilityController ability, int number)
        {
            int usesFromAbility = 0;
            if (_usageCounts.ContainsKey(ability))
            {
                usesFromAbility = _usageCounts[ability];
            }
            // Adjusts the total by the difference only. For example, going from 3 stored to 1
            // gives diff = -2. An ability with no entry counts as 0.
            int diff = number - usesFromAbility;
            NumberOfUses += diff;

            // Setting zero drops the ability entirely, so a click can no longer invoke its
            // callback.
            if (number == 0)
            {
                _usageCounts.Remove(ability);
                _callbacks.Remove(ability);
            }
            else
            {
                _usageCounts[ability] = number;
            }

            this.UpdateDisplay();
        }

        private void Clicked()
        {
            if (_callbacks.Count > 0)
            {
                Debug.LogFormat("Reroll button clicked: {0}", _die.DieType);
                var die = _diceBox.GetDie(_die.DieType, true, true, true);
                _diceBox.ConfigureForReroll(die);
                // Picks the ability with the greatest AbilityType. On a tie, the last one in the
                // sorted order wins.
                var ability = _callbacks.Keys.OrderBy(a => a.AbilityType).Last();
                // The callback receives this button's bound die, not the die just fetched from the
                // dice box.
                _callbacks[ability].Invoke(_die);
            }
            else
            {
                Debug.LogWarning("Reroll button clicked, but no more callbacks are registered.", this);
            }
        }

        private void UpdateDisplay()
        {
            // The badge appears only for two or more uses; with zero or one use it is hidden.
            if (this.NumberOfUses > 1)
            {
                MultipleUsesBadgeLabel.text = this.NumberOfUses.ToString();
                this.MultipleUsesBadgeImage.gameObject.SetActive(true);
            }
            else
            {
                this.MultipleUsesBadgeImage.gameObject.SetActive(false);
            }
        }
    }
}
