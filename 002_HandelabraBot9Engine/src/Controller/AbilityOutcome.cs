/*
 * Describes one possible or actual result of using an ability, together with its probability. Each
 * constructor chains to the first one, which stores the ability controller and probability. Each
 * constructor then fills in one kind of result: a pitch die pair, a swing die result, an ability
 * gain, a pitch result, or a pitch type remapping. The remaining fields are nullable, default
 * false or stay null, so a consumer can tell which effects an outcome actually carries. The reroll
 * enumerator below builds fractional probabilities such as 1/6, while most constructors default to
 * 1.
 */
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class AbilityOutcome
    {
        #region Constructors
        /// <summary>
        /// Every other constructor runs this first, so RerollCrush starts false on every outcome
        /// and the probability is stored as given, with no range check.
        /// </summary>
        public AbilityOutcome(AbilityController abilityController, float probabilty = 1f)
        {
            this.AbilityController = abilityController;
            this.Probability = probabilty;
            this.RerollCrush = false;
        }
        /// <summary>
        /// The dice reroller passes false for isControlValueNatural when it rerolls the pitch die
        /// and keeps the incoming control value, and true when it rerolls the control die itself.
        /// </summary>
        public AbilityOutcome(AbilityController abilityController, PitchType pitchType, int controlValue, bool isControlValueNatural = false, float probability = 1f) : this(abilityController, probability)
        {
            this.PitchDicePair = new PitchDicePair(pitchType, controlValue, isControlValueNatural);
        }

        public AbilityOutcome(AbilityController abilityController, PitchDicePair pair, float probability = 1f) : this(abilityController, probability)
        {
            this.PitchDicePair = pair;
        }

        /// <summary>
        /// The swing value and the natural swing value are kept apart; the swing reroll enumeration
        /// passes the same number for both.
        /// </summary>
        public AbilityOutcome(AbilityController abilityController, int swingValue, int naturalSwingValue, float probability = 1f) : this(abilityController, probability)
        {
            this.SwingDieResult = new SwingDieResult(swingValue, naturalSwingValue);
        }

        /// <summary>
        /// Ability gains are always built as certain outcomes, with probability 1.
        /// </summary>
        public AbilityOutcome(AbilityController abilityController, PlayerCardController player, AbilityType abilityType, int amount) : this(abilityController, 1f)
        {
            this.AbilityGainResult = new AbilityGainResult(player, abilityType, amount);
        }

        public AbilityOutcome(AbilityController abilityController, PitchResult pitchResult, float probability) : this(abilityController, probability)
        {
            this.PitchResult = pitchResult;
        }

        /// <summary>
        /// A new single-entry map is built here, so an outcome from this constructor remaps exactly
        /// one pitch type; every other constructor leaves the map null.
        /// </summary>
        public AbilityOutcome(AbilityController abilityController, PitchType treatPitchType, PitchType asPitchType) : this(abilityController, 1.0f)
        {
            this.TreatPitchTypeAsPitchType = new Dictionary<PitchType, PitchType>();
            this.TreatPitchTypeAsPitchType.Add(treatPitchType, asPitchType);
        }


        #endregion
        public PitchDicePair PitchDicePair { get; set; }
        public SwingDieResult SwingDieResult { get; set; }
        public AbilityGainResult AbilityGainResult { get; set; }
        /// <summary>
        /// Null means the outcome does not change the pitch result.
        /// </summary>
        public PitchResult? PitchResult { get; set; }
        public int? RunRolls { get; set; }
        public int? AdjustSpeed { get; set; }
        public Dictionary<PitchType, PitchType> TreatPitchTypeAsPitchType { get; set; }
        public float Probability { get; set; }
        public bool RerollCrush { get; set; }
        public int? AutomaticRuns { get; set; }
        public int? UnopposedRunRolls { get; set; }
        public bool IgnoreTrait { get; set; }
        public AbilityController AbilityController { get; set; }
        public bool MayAlwaysRerollDie { get; set; }
        public IEnumerable<int> ForceRerollSwingDieIfValues { get; set; }
        public bool ForceReroll { get; set; }
        public int? GainRelief { get; set; }
        public int? GainFatigue { get; set; }
        public IEnumerable<IDie> PreventsDiceValueModification { get; set; }
    }

    public class AbilityGainResult
    {
        public PlayerCardController PlayerCardController { get; set; }
        public AbilityType AbilityType { get; set; }
        public int AmountOfAbilitiesGained { get; set; }
        public AbilityGainResult(PlayerCardController player, AbilityType abilityType, int amount)
        {
            this.PlayerCardController = player;
            this.AbilityType = abilityType;
            this.AmountOfAbilitiesGained = amount;
        }
    }
}
