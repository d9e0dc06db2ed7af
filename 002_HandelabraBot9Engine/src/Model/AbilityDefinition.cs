/*
 * Builds a fixed description of one ability from a JSON object. The constructor records the
 * ability type and then hands the JSON to LoadJSONObject, which fills the properties through the
 * base class's Get helpers. The class type is parsed first because later steps depend on it. It
 * supplies default NumberChoices for the two Adjust types and forces Die or DieChoices for the
 * swing, control and pitch types, overriding the JSON. All setters are private, so the values read
 * here stay fixed for the object's lifetime.
 */
namespace Handelabra.Bot9.Engine.Model
{
    using System;
    using System.Collections.Generic;
    using Boomlagoon.JSON;

    public class AbilityDefinition : Definition
	{
        #region Properties (24) 

        /// <summary>
        /// Supplied by the caller rather than read from the JSON; inside this class it only labels
        /// the missing-classtype warning and ToString.
        /// </summary>
        public AbilityType AbilityType { get; private set; }

        public AbilityClassType AbilityClassType { get; private set; }

        public string Title { get; private set; }

        public string Body { get; private set; }

        public IEnumerable<string> DieChoices { get; private set; }

        public IEnumerable<int> NumberChoices { get; private set; }

        public IEnumerable<int> IfNaturalNumberRange { get; private set; }

        public string IfDie { get; private set; }

        public IEnumerable<AbilityType> AbilityChoices { get; private set; }

        public int? Number { get; private set; }

        public string Die { get; private set; }

        public AndOr? AndOr { get; private set; }

        public Handedness? IfHandedness { get; private set; }

        public AbilityType? AbilityToGain { get; private set; }

        public int? Adjustment { get; private set; }

        public HigherLower? HigherLower { get; private set; }

        public IEnumerable<PitchDicePair> IfPitchDicePairs { get; private set; }

        public PitchDicePair PitchDicePair { get; private set; }

        public int? IfNoOneOnBaseNumber { get; private set; }

        public IEnumerable<PitchType> IfPitchTypes { get; private set; }
        #endregion Properties

        #region Constructors (1) 

        public AbilityDefinition(string identifier, AbilityType type, JSONObject jsonObject) : base(identifier)
		{
            AbilityType = type;
			LoadJSONObject(jsonObject);
		}

        #endregion Constructors 

		#region Methods (2) 

		// Public Methods (1) 

    	public override string ToString()
		{
    		return string.Format("[AbilityDefinition: AbilityType={0}, AbilityClassType={1}, Title={2}, Body={3}, DieChoices={4}, NumberChoices={5}, AbilityChoices={6}, Number={7}, Die={8}]", AbilityType, AbilityClassType, Title, Body, DieChoices, NumberChoices, AbilityChoices, Number, Die);
    	}


		// Private Methods (1) 

        private void LoadJSONObject(JSONObject jsonObject)
        {
            // ability classType a required property
            string classTypeStr = GetString(jsonObject, "classType", true);
            // An empty or missing classType is tolerated: only a warning is logged and
            // AbilityClassType keeps the enum's default value, which then drives the class-type
            // checks further down.
            if (classTypeStr != "" && classTypeStr != null)
            {
                try
                {
                    // This Enum.Parse overload matches member names case-sensitively and throws
                    // ArgumentException for a name not in AbilityClassType; the catch below
                    // rethrows it with the offending JSON attached so the bad card data can be
                    // found.
                    object classType = Enum.Parse(typeof(AbilityClassType), classTypeStr);
                    if (classType != null)
                    {
                        AbilityClassType = (AbilityClassType)classType;
                    }
                    else throw new Exception(Identifier + ": Provided class type of " + classTypeStr + " could not be converted to an AbilityClassType.");                    
                }
                catch(ArgumentException ex)
                {
                    throw new ArgumentException("The following jsonObject tried to create AbilityClassType " + classTypeStr + ", which does not exist in the AbilityClassType enum:\n" + jsonObject + "\n"+ ex.Message);
                }
            }
            else
                Log.Warning(Identifier + " did not provide a classtype for " + AbilityType + ".");
            
            // title is the name of the ability when it's put in a state
            Title = GetString(jsonObject, "title");

            // body is the full description of the ability
            Body = GetString(jsonObject, "body");

            DieChoices = GetArrayStr(jsonObject, "dieChoices", true);

            Number = GetInteger(jsonObject, "number", true);

            NumberChoices = GetArrayInt(jsonObject, "numberChoices", true);
            // A default is filled only when GetArrayInt returned null; an explicit list is kept
            // for every class type. For example, an AdjustSwing ability with no numberChoices gets
            // {1, -1}, while one with [2] keeps [2].
            if (NumberChoices == null)
            {
                // set to adjust by 1 if NumberChoices not set
                // not using as default in constructor because it needs to be populated after Ability Class has been determined 
                // and Definitions get created before abilities get access to game
                if (AbilityClassType == AbilityClassType.AdjustControl || AbilityClassType == AbilityClassType.AdjustSwing)
                {
                    NumberChoices = new int[] { 1, -1 };
                }
            }

            AbilityChoices = GetArrayAbilityTypes(jsonObject, "abilityChoices", true);            

            AndOr = GetAndOr(jsonObject, "andOr", true);

            // set die to a specific value for specific ability classes, overriding whatever value the cards might have set.
            if(AbilityClassType == AbilityClassType.RerollSwing || AbilityClassType == AbilityClassType.AdjustSwing)
            {
                Die = "swing";
            }
            else if(AbilityClassType == AbilityClassType.AdjustControl)
            {
                Die = "control";
            }
            else
            {
                // Only class types other than the three forced ones take die from the JSON; for
                // those three, any die value in the card data is ignored.
                Die = GetString(jsonObject, "die", true);
            }
            // RerollPitch always offers exactly the pitch and control dice; for all other types
            // this read of dieChoices is the value that remains, replacing the one assigned near
            // the start of the method.
            if (AbilityClassType == AbilityClassType.RerollPitch)
            {
                DieChoices = new string[] { "pitch", "control" };
            }
            else
            {
                DieChoices = GetArrayStr(jsonObject, "dieChoices", true);
            }

            // The remaining fields are independent optional conditions and effects; their order
            // does not matter because none of these assignments reads another property.
            IfDie = GetString(jsonObject, "ifDie", true);

            IfNaturalNumberRange = GetArrayInt(jsonObject, "ifNaturalNumberRange", true);

            IfHandedness = GetHandedness(jsonObject, "ifHandedness", true);

            AbilityToGain = GetAbilityType(jsonObject, "abilityToGain", true);

            Adjustment = GetInteger(jsonObject, "adjustment", true);

            HigherLower = GetHigherLower(jsonObject, "higherLower", true);

            IfPitchDicePairs = GetArrayPitchDicePairs(jsonObject, "ifPitchDicePairs", true);

            PitchDicePair = GetPitchDicePair(jsonObject, "pitchDicePair", true);

            IfNoOneOnBaseNumber = GetInteger(jsonObject, "ifNoOneOnBaseNumber", true);

            IfPitchTypes = GetPitchTypes(jsonObject, "ifPitchTypes", true);
        }

		#endregion Methods 
	}
}
