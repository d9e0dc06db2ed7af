/*
 * A keyed property store. ModelProperty pairs a key with one of several nullable values, and
 * ModelPropertyManager keeps a separate list for each value type, so the same key can hold an int
 * and a bool side by side without clashing. Every lookup matches on the key and on a non-null
 * value of its own type. Each setter updates the first such match or appends a new entry, which
 * keeps at most one entry with a non-null value per key in each list. All lookups are linear scans
 * of the relevant list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Model
{
    [Serializable()]
    public class ModelProperty
    {
        public string Key;
        public int? IntValue;
        public StateType? StateTypeValue;
        public PitchResult? PitchResultValue;
        public bool? BoolValue;
        public BatterCard BatterCardValue;

        public ModelProperty(string key, int? intValue = null, StateType? stateTypeValue = null, PitchResult? pitchResultValue = null, bool? boolValue = null, BatterCard batterCardValue = null)
        {
            Key = key;
            IntValue = intValue;
            StateTypeValue = stateTypeValue;
            PitchResultValue = pitchResultValue;
            BoolValue = boolValue;
            BatterCardValue = batterCardValue;
        }

        /// <summary>
        /// Reports the first non-null value in field order Int, StateType, PitchResult, Bool,
        /// BatterCard; entries created by the manager below fill just one of these.
        /// </summary>
        public override string ToString()
        {
            if(IntValue != null)
            {
                return Key + ": " + IntValue;
            }

            if(StateTypeValue != null)
            {
                return Key + ": " + StateTypeValue;
            }

            if(PitchResultValue != null)
            {
                return Key + ": " + PitchResultValue;
            }

            if(BoolValue != null)
            {
                return Key + ": " + BoolValue;
            }

            if(BatterCardValue != null)
            {
                return Key + ": " + BatterCardValue;
            }

            return Key + ": No Value";
        }
    }

    [Serializable()]
    public class ModelPropertyManager
    {
        /// <summary>
        /// One list per value type; an entry for a key in one list has no effect on lookups in any
        /// other list.
        /// </summary>
        private List<ModelProperty> _propertiesInt;
        private List<ModelProperty> _propertiesStateType;
        private List<ModelProperty> _propertiesPitchResult;
        private List<ModelProperty> _propertiesBool;
        private List<ModelProperty> _propertiesBatterCard;

        public ModelPropertyManager()
        {
            _propertiesInt = new List<ModelProperty>();
            _propertiesStateType = new List<ModelProperty>();
            _propertiesPitchResult = new List<ModelProperty>();
            _propertiesBool = new List<ModelProperty>();
            _propertiesBatterCard = new List<ModelProperty>();
        }

        public void SetProperty(string key, BatterCard value)
        {
            // The non-null test means an entry whose card was set to null no longer matches. The
            // next set then appends a fresh entry, and the nulled one stays in the list unseen.
            ModelProperty prop = _propertiesBatterCard.Where(p => p.Key == key && p.BatterCardValue != null).FirstOrDefault();

            if(prop != null)
            {
                // found prop with key, set value
                prop.BatterCardValue = value;
            }
            else
            {
                // could not find, add new prop with key
                _propertiesBatterCard.Add(new ModelProperty(key, batterCardValue: value));
            }
        }

        public void SetProperty(string key, bool value)
        {
            // Since value is a plain bool, stored bool entries are never null, so each key keeps a
            // single entry that is overwritten in place.
            ModelProperty prop = _propertiesBool.Where(p => p.Key == key && p.BoolValue != null).FirstOrDefault();

            if (prop != null)
            {
                // found prop with key, set value
                prop.BoolValue = value;
            }
            else
            {
                // could not find, add new prop with key
                prop = new ModelProperty(key, boolValue: value);
                _propertiesBool.Add(prop);
            }
        }

        public void SetPropertyInt(string key, int? value)
        {
            // value may be null. Setting null on an existing entry hides it from every later
            // lookup, and the next non-null set adds a second entry. For example, setting 3, then
            // null, then 5 leaves two entries, and GetPropertyInt returns 5.
            ModelProperty prop = _propertiesInt.Where(p => p.Key == key && p.IntValue != null).FirstOrDefault();
            
            if(prop != null)
            {
                // found prop with key, set int value
                prop.IntValue = value;
            }
            else
            {
                // could not find, add new prop with key
                _propertiesInt.Add(new ModelProperty(key, intValue:value));
            }
        }

        public void SetProperty(string key, StateType value)
        {
            ModelProperty prop = _propertiesStateType.Where(p => p.Key == key && p.StateTypeValue != null).FirstOrDefault();

            if (prop != null)
            {
                // found prop with key, set value
                prop.StateTypeValue = value;
            }
            else
            {
                // could not find, add new prop with key
                _propertiesStateType.Add(new ModelProperty(key, stateTypeValue: value));
            }
        }

        public void SetProperty(string key, PitchResult value)
        {
            ModelProperty prop = _propertiesPitchResult.Where(p => p.Key == key && p.PitchResultValue != null).FirstOrDefault();

            if (prop != null)
            {
                // found prop with key, set value
                prop.PitchResultValue = value;
            }
            else
            {
                // could not find, add new prop with key
                _propertiesPitchResult.Add(new ModelProperty(key, pitchResultValue: value));
            }
        }

        public int? GetPropertyInt(string key)
        {
            // A null result means the key has no int entry with a value; Ability.IncrementProperty
            // relies on this to leave unset keys alone instead of starting them at 1.
            ModelProperty prop = _propertiesInt.Where(p => p.Key == key && p.IntValue != null).FirstOrDefault();

            if(prop != null)
            {
                return (int)prop.IntValue;
            }

            return null;
        }

        public BatterCard GetPropertyBatterCard(string key)
        {
            // An entry holding a null card is skipped, so a key set to null reads the same as a
            // key never set.
            ModelProperty prop = _propertiesBatterCard.Where(p => p.Key == key && p.BatterCardValue != null).FirstOrDefault();

            if (prop != null)
            {
                return prop.BatterCardValue;
            }

            return null;
        }

        public bool? GetPropertyBool(string key)
        {
            ModelProperty prop = _propertiesBool.Where(p => p.Key == key && p.BoolValue != null).FirstOrDefault();

            if (prop != null)
            {
                return (bool)prop.BoolValue;
            }

            return null;
        }

        public PitchResult? GetPropertyPitchResult(string key)
        {
            ModelProperty prop = _propertiesPitchResult.Where(p => p.Key == key && p.PitchResultValue != null).FirstOrDefault();

            if (prop != null)
            {
                return (PitchResult)prop.PitchResultValue;
            }

            return null;
        }

        public StateType? GetPropertyStateType(string key)
        {
            ModelProperty prop = _propertiesStateType.Where(p => p.Key == key && p.StateTypeValue != null).FirstOrDefault();

            if (prop != null)
            {
                return (StateType)prop.StateTypeValue;
            }

            return null;
        }

        /// <summary>
        /// Removes the key's entry from the int, StateType and PitchResult lists only. Bool and
        /// BatterCard entries for the same key stay, and their getters still return them.
        /// </summary>
        public void ClearProperty(string key)
        {
            // Removing just the first match is enough, because the setters keep at most one
            // non-null entry per key in each list.
            ModelProperty prop = _propertiesInt.Where(p => p.Key == key && p.IntValue != null).FirstOrDefault();

            if(prop != null)
            {
                _propertiesInt.Remove(prop);
            }

            ModelProperty prop2 = _propertiesStateType.Where(p => p.Key == key && p.StateTypeValue != null).FirstOrDefault();

            if(prop2 != null)
            {
                _propertiesStateType.Remove(prop2);
            }

            ModelProperty prop3 = _propertiesPitchResult.Where(p => p.Key == key && p.PitchResultValue != null).FirstOrDefault();
            if(prop3 != null)
            {
                _propertiesPitchResult.Remove(prop3);
            }
        }
    }
}
