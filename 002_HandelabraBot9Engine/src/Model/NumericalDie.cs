/*
 * A die whose faces map to nullable ints, with helpers that shift the current face within fixed
 * bounds and test it against a number.
 */
using System;
using System.Linq;
using Boomlagoon.JSON;

namespace Handelabra.Bot9.Engine.Model
{
    [Serializable()]
    public class NumericalDie : Die<int?>
    {
        public NumericalDie(Random randomizer, DieType type, int?[] sideMap)
            : base(randomizer, type, sideMap)
        {
        }

        public int? AdjustValue(int adjustment)
        {
            if (CurrentValue != null)
            {
                int oldValue = (int)CurrentValue;
                int newValue = (int)CurrentValue + adjustment;
                // Clamped to the Constants range before storing, so the return value is the change
                // actually applied. With the die already at the maximum, an adjustment of +2
                // returns 0.
                newValue = Math.Max(Constants.MinimumNumericalDieValue, newValue);
                newValue = Math.Min(Constants.MaximumNumericalDieValue, newValue);
                SetValue(newValue, false);
                return (int)CurrentValue - oldValue;
            }
            // Without a current value nothing changes and null is returned.
            Log.Warning("Requested numerical die to be adjusted, but it did not have a current value!");
            return null;
        }

        public bool HasCurrentValue(int value)
        {
            if (CurrentValue != null)
            {
                return (int)CurrentValue == value;
            }

            // A die with no current value never matches any number.
            return false;
        }
    }
}
