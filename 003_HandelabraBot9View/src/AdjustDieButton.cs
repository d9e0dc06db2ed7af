/*
 * An AbilityButton for one fixed die adjustment that several abilities can add uses to.
 * NumberOfUses is the sum of the per-ability counts in _usageCounts; AddUses and SetUsesForAbility
 * keep it in step, while _callbacks holds one callback per ability. Configure must run first,
 * because it sets the adjustment, resets the count to zero and hooks Clicked. A click changes no
 * counts itself: it passes the adjustment to the callback of the ability that sorts last by
 * AbilityType.
 */
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Handelabra.Bot9.View
{
    public class AdjustDieButton : AbilityButton
    {
        /// <summary>
        /// Both dictionaries use the same AbilityController keys; SetUsesForAbility with zero
        /// removes an ability from both.
        /// </summary>
        [NonSerialized] private Dictionary<AbilityController, Action<int>> _callbacks = new Dictionary<AbilityController, Action<int>>();
        [NonSerialized] private Dictionary<AbilityController, int> _usageCounts = new Dictionary<AbilityController, int>();
        private Action<int> _callback;
        private int _adjustment;

        public void Configure(int adjustment)
        {
            _adjustment = adjustment;
            NumberOfUses = 0;
            UpdateDisplay();
            // Each call adds another Clicked listener, so calling Configure twice makes one click
            // run Clicked twice.
            Button.onClick.AddListener(Clicked);
        }

        /// <summary>
        /// Adds on more to the number of times this button can be pressed.
        /// </summary>
        /// <param name="ability">The AbilityController that is making the adjustment.</param>
        public void AddUses(AbilityController ability, int numUses, Action<int> callback)
        {
            NumberOfUses += numUses;
            // A later call for the same ability replaces its callback.
            _callbacks[ability] = callback;

            // Counts add up: an ability holding 2 that gets AddUses(ability, 1, ...) stores 3, and
            // NumberOfUses rises by 1.
            var usageCount = numUses;
            if (_usageCounts.ContainsKey(ability))
            {
                usageCount += _usageCounts[ability];
            }
            _usageCounts[ability] = usageCount;
            UpdateDisplay();
        }

        public void SetUsesForAbility(AbilityController ability, int number)
        {
            var currentCount = 0;
            if (_usageCounts.ContainsKey(ability))
            {
                currentCount = _usageCounts[ability];
            }

            // Only the difference is applied to the total: with 3 stored and number 1, the offset
            // is -2, so NumberOfUses drops by 2.
            var offset =  number - currentCount;
            NumberOfUses += offset;

            if(number == 0)
            {
                // Removing the callback at zero means later clicks no longer reach this ability.
                _usageCounts.Remove(ability);
                _callbacks.Remove(ability);
            } else
            {
                _usageCounts[ability] = number;
            }

            UpdateDisplay();
        }

        private void Clicked()
        {
            if (_callbacks.Count > 0 )
            {
                Debug.LogFormat("Adjust die button clicked: {0}", _adjustment);
                // OrderBy is stable, so among abilities with the same AbilityType the one
                // enumerated last in the dictionary is chosen.
                var callbackKeys = _callbacks.Keys.OrderBy(a => a.AbilityType);
                _callbacks[callbackKeys.Last()](_adjustment);
            } else
            {
                Debug.LogWarning("Adjust die button clicked, but no more callbacks are registered.", this);
            }
        }

        private void UpdateDisplay()
        {
            string adjustmentText;
            // Only the size of the adjustment is shown, so -1 and +1 both display "1".
            if(_adjustment >= 0)
            {
                adjustmentText = string.Format("{0}", _adjustment);
            } else
            {
                adjustmentText = string.Format("{0}", -_adjustment);
            }
            Label.text = adjustmentText;

            // Update multiple uses badge.
            if (NumberOfUses > 1)
            {
                MultipleUsesBadgeLabel.text = NumberOfUses.ToString();
                MultipleUsesBadgeImage.gameObject.SetActive(true);
            }
            else
            {
                MultipleUsesBadgeImage.gameObject.SetActive(false);
            }
        }
    }
}
