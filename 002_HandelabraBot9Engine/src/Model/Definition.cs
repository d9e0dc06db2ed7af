/*
 * Reads typed values out of a Boomlagoon JSONObject for definition subclasses, with one shared
 * rule for missing keys. A required key that is absent throws an exception naming Identifier and
 * the key. An optional one yields a fallback instead: null for most readers, 0 for integers, a
 * caller-chosen default for booleans, and an empty list for pitch and ability types. The array
 * readers build on GetArray through GetArrayStr, and the enum readers build on GetString, so both
 * inherit that missing-key behaviour. ConvertStringToPitchType is the one static converter, and
 * GetPitchTypes uses it for each entry.
 */
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;

namespace Handelabra.Bot9.Engine.Model
{
    public class Definition
    {
        #region Definition interface

        /// <summary>
        /// Set by the string constructor or by a subclass; every exception below puts it into its
        /// message so a bad entry can be traced back to its definition.
        /// </summary>
        public string Identifier { get; protected set; }

        /// <summary>
        /// Leaves Identifier null until a subclass sets it, so errors raised before then show no
        /// name in their text.
        /// </summary>
        public Definition()
        {

        }
        public Definition(string identifier)
        {
            Identifier = identifier;
        }

        protected string GetString(JSONObject jsonObject, string strIdentifier, bool isOptional = false, bool outputToLower = false)
        {
            if (jsonObject.ContainsKey(strIdentifier))
            {
                // The value is unescaped before any lowercasing, so stored text say \"hi\" comes
                // back as say "hi".
                string returnStr = jsonObject.GetString(strIdentifier);

                // Convert escaped " to actual "
                returnStr = returnStr.Replace("\\\"", "\"");

                // Lowercasing is opt-in; GetAndOr and GetHigherLower turn it on so the JSON may
                // use any capitalisation.
                if(outputToLower)
                {
                    returnStr = returnStr.ToLower();
                }

                return returnStr;
            }
            else
            {
                if (!isOptional)
                {
                    throw new System.Exception("JSONObject for " + Identifier + " does not contain key " + strIdentifier + ", which is not optional.");
                }

                // Only reached for optional keys, so null here means the key was absent, not that
                // it held an empty string.
                return null;
            }
        }

        protected bool GetBoolean(JSONObject jsonObject, string strIdentifier, bool isOptional = false, bool defautValueIfUnspecified = false)
        {
            if (jsonObject.ContainsKey(strIdentifier))
            {
                return jsonObject.GetBoolean(strIdentifier);
            }
            else
            {
                if(!isOptional)
                {
                    throw new System.Exception("JSONObject for " + Identifier + " does not contain key " + strIdentifier + ", which is not optional.");
                }

                // An absent optional key returns defautValueIfUnspecified, which itself falls back
                // to false when the caller does not pass it.
                return defautValueIfUnspecified;
            }
        }

        protected JSONArray GetArray(JSONObject jsonObject, string arrayIdentifier, bool isOptional=false)
        {
            // Unlike GetString and GetBoolean, this reader checks for a null object first and
            // throws a message naming the wanted array, rather than failing inside ContainsKey.
            if (jsonObject == null)
                throw new System.Exception(Identifier + "'s provided JSONObject was null! Could not get array: " + arrayIdentifier);

            if (jsonObject.ContainsKey(arrayIdentifier))
            {
                return jsonObject.GetArray(arrayIdentifier);
            }
            else
            {
                if (!isOptional)
                {
                    throw new System.Exception("JSONObject for " + Identifier + " does not contain key " + arrayIdentifier + ", which is not optional.");
                }

                return null;
            }
        }

        /// <summary>
        /// This static overload does no null check on jsonObject and never throws for a missing
        /// key; it just returns null. Because all its parameters are supplied, a two-argument
        /// GetArray call binds here rather than to the protected overload with its default
        /// isOptional.
        /// </summary>
        public static JSONArray GetArray(JSONObject jsonObject, string arrayIdentifier)
		{
			if(jsonObject.ContainsKey(arrayIdentifier))
			{
				return jsonObject.GetArray(arrayIdentifier);
			}
			else
			{
				return null;
			}
		}

        protected int? GetInteger(JSONObject jsonObject, string integerIdentifier, bool isOptional = false)
        {
            if (jsonObject == null)
                throw new System.Exception(Identifier + "'s provided JSONObject was null! Could not get integer: " + integerIdentifier);

            if (jsonObject.ContainsKey(integerIdentifier))
            {
                // GetNumber's value is cast to int, which drops any fraction, so 2.9 in the JSON
                // reads as 2 and -2.9 reads as -2.
                return (int)jsonObject.GetNumber(integerIdentifier);
            }
            else
            {
                if (!isOptional)
                {
                    throw new System.Exception("JSONObject for " + Identifier + " does not contain key " + integerIdentifier + ", which is not optional.");
                }

                // An absent optional integer returns 0, not null, so a caller cannot tell a
                // missing key from an explicit 0 by the result alone.
                return 0;
            }
        }

        protected PitchDicePair GetPitchDicePair(JSONObject jsonObject, string identifier, bool isOptional = false)
        {
            string str = GetString(jsonObject, identifier, isOptional);
            if (str != null)
            {
                // The raw string is handed to the PitchDicePair constructor for parsing; an absent
                // optional key leads to a null return below.
                return new PitchDicePair(str);
            }
            else
            {
                if(!isOptional)
                    Log.Warning("AbilityDefinition.GetPitchDicePair did not provided non-optional PitchDicePair value.");
            }

            return null;
        }

        protected IEnumerable<PitchType> GetPitchTypes(JSONObject jsonObject, string identifier, bool isOptional=false)
        {
            IEnumerable<string> pitchStrings = GetArrayStr(jsonObject, identifier, isOptional);
            // An absent optional array leaves this list empty, so callers get an empty sequence
            // rather than null.
            List<PitchType> pitchTypes = new List<PitchType>();

            if (pitchStrings != null)
            {
                foreach (string pitchString in pitchStrings)
                {
                    // A string that converts to nothing aborts the whole read with an exception,
                    // after ConvertStringToPitchType has already logged an error for it.
                    PitchType? pitchType = ConvertStringToPitchType(pitchString);

                    if (pitchType != null)
                    {
                        pitchTypes.Add((PitchType)pitchType);
                    }
                    else
                    {
                        throw new System.Exception("JSONObject for " + Identifier + " could not convert string " + pitchString + " to an actual PitchType.");
                    }
                }
            }
            else if (!isOptional)
            {
                throw new System.Exception("JSONObject for " + Identifier + " does not contain key " + identifier + ", which is not optional.");
            }

            return pitchTypes;
        }

        protected IEnumerable<string> GetArrayStr(JSONObject jsonObject, string arrayIdentifier, bool isOptional)
        {
            JSONArray jsonArray = GetArray(jsonObject, arrayIdentifier, isOptional);

            if (jsonArray != null)
            {
                // Select is deferred: a.Str is read each time the result is enumerated, not at
                // this call, so looping over it twice reads the array twice.
                return jsonArray.Select(a => a.Str);
            }

            return null;
        }

        protected IEnumerable<int> GetArrayInt(JSONObject jsonObject, string arrayIdentifier, bool isOptional)
        {
            JSONArray jsonArray = GetArray(jsonObject, arrayIdentifier, isOptional);

            if (jsonArray != null)
            {
                // Each element's Number is truncated to int, the same way as in GetInteger.
                return jsonArray.Select(a => (int)a.Number);
            }

            return null;
        }

        protected IEnumerable<PitchDicePair> GetArrayPitchDicePairs(JSONObject jsonObject, string arrayIdentifier, bool isOptional)
        {
            IEnumerable<string> stringArray = GetArrayStr(jsonObject, arrayIdentifier, isOptional);

            List<PitchDicePair> pitchDicePairs = new List<PitchDicePair>();

            // Unlike GetPitchTypes, an absent optional array gives null here, while a present one
            // is parsed eagerly into a list, so PitchDicePair errors surface during this call.
            if (stringArray != null)
            {
                foreach (string str in stringArray)
                {
                    pitchDicePairs.Add(new PitchDicePair(str));
                }

                return pitchDicePairs;
            }

            return null;
        }

        protected IEnumerable<AbilityType> GetArrayAbilityTypes(JSONObject jsonObject, string arrayIdentifier, bool isOptional)
        {
            IEnumerable<AbilityType> abilityTypes = null;
            IEnumerable<string> strings = GetArrayStr(jsonObject, arrayIdentifier, isOptional);

            if(strings != null)
            {
                // Enum.Parse is case-sensitive here and runs lazily, so an unknown name throws
                // when the sequence is enumerated, not when this method returns. An absent
                // optional array gives an empty list.
                abilityTypes = strings.Select(s => (AbilityType)System.Enum.Parse(typeof(AbilityType), s));
            }
            else
            {
                abilityTypes = new List<AbilityType>();
            }

            return abilityTypes;
        }

        protected AndOr? GetAndOr(JSONObject jsonObject, string andOrIdentifier, bool isOptional)
        {
            // Read lowercased, so "AND", "And" and "and" all give AndOr.And. Any other text, or an
            // absent optional key, gives null.
            string andOrStr = GetString(jsonObject, andOrIdentifier, isOptional, true);

            if(andOrStr != null)
            {
                if (andOrStr == "and")
                {
                    return AndOr.And;
                }
                else if(andOrStr == "or")
                {
                    return AndOr.Or;
                }
            }

            return null;
        }

        protected JSONObject GetObject(JSONObject jsonObject, string objectKey, bool isOptional=false)
        {
            // Same contract as GetString: a required key that is absent throws, and an optional
            // one that is absent gives null.
            if (jsonObject.ContainsKey(objectKey))
            {
                return jsonObject.GetObject(objectKey);
            }
            else
            {
                if (!isOptional)
                {
                    throw new System.Exception("JSONObject for " + Identifier + " does not contain object key " + objectKey + ", which is not optional.");
                }

                return null;
            }
        }

        protected Handedness? GetHandedness(JSONObject jsonObject, string handednessKey, bool isOptional)
        {
            string handedness = GetString(jsonObject, handednessKey, isOptional);
            if(handedness != null)
            {
                // The string is not lowercased first, so it must match a Handedness member name
                // exactly or Enum.Parse throws.
                return (Handedness)System.Enum.Parse(typeof(Handedness), handedness);
            }
			
			return null;
        }

        protected AbilityType? GetAbilityType(JSONObject jsonObject, string abilityTypeKey, bool isOptional)
        {
            string abilityType = GetString(jsonObject, abilityTypeKey, isOptional);

            if(abilityType != null)
            {
                // As with handedness, the text must match an AbilityType member name exactly,
                // including case.
                return (AbilityType)System.Enum.Parse(typeof(AbilityType), abilityType);
            }

            return null;
        }

        protected HigherLower? GetHigherLower(JSONObject jsonObject, string abilityTypeKey, bool isOptional)
        {
            string higherLower = GetString(jsonObject, abilityTypeKey, isOptional, true);

            if(higherLower != null)
            {
                // The text is lowercased and then passed through
                // GenericStringExtensions.Capitalize before the case-sensitive Enum.Parse. The
                // HigherLower names must therefore match what that produces, not the raw JSON
                // text.
                return (HigherLower)System.Enum.Parse(typeof(HigherLower), GenericStringExtensions.Capitalize(higherLower));
            }

            return null;
        }
        #endregion

        #region static functions

        public static PitchType? ConvertStringToPitchType(string pitchType)
        {
            string pitchTypeLowerCase = pitchType.ToLower();
            // Tests the letters s, c and b in that order against the lowercased input and returns
            // on the first hit. The string only has to contain the letter, so "Corner" gives
            // Corner but "cs" gives Strike.
            if (pitchTypeLowerCase.Contains("s"))
            {
                return PitchType.Strike;
            }
            else if (pitchTypeLowerCase.Contains("c"))
            {
                return PitchType.Corner;
            }
            else if (pitchTypeLowerCase.Contains("b"))
            {
                return PitchType.Ball;
            }
            else
            {
                // No letter was found, so an error is logged and null is returned. A null
                // pitchType would already have thrown at ToLower.
                Log.Error("Attempted to make a PitchDicePair from " + pitchType + " but it does not provide a value pitch type.");
            }

            return null;
        }
        #endregion
    }
}
