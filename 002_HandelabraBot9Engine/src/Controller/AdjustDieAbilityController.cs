/*
 * Lets a player shift one numerical die by one of a fixed set of signed amounts. The amount chosen
 * is kept in AdjustmentToMake. The view can set it through GiveInfo, or
 * GenerateAllGiveInfoPossibilities can build one preset clone for each amount that is useful.
 * UseAbility then applies it through the GameController. The query overrides report which
 * directions and totals are possible, and predict control and swing outcomes without changing any
 * state.
 */
using Handelabra.Bot9.Engine.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    public class AdjustDieAbilityController : DiceModifierAbilityController
    {
        /// <summary>
        /// The single die is wrapped in an array so the base dice-modifier class sees it as the
        /// only die this controller affects.
        /// </summary>
        public AdjustDieAbilityController(GameController gameController, Ability ability, int definitionIndex, NumericalDie numericalDie, IEnumerable<int> adjustmentChoices)
            : base(gameController, ability, definitionIndex, true, new IDie[] { numericalDie })
        {
            DieToAdjust = numericalDie;
            AdjustmentChoices = adjustmentChoices;
        }
        public NumericalDie DieToAdjust { get; private set; }
        public IEnumerable<int> AdjustmentChoices { get; private set; }
        /// <summary>
        /// The view must supply an amount until one is chosen, and again after Reset clears it.
        /// </summary>
        public override bool RequiresInfoFromView
        {
            get
            {
                return !AdjustmentToMake.HasValue;
            }
        }
        public int? AdjustmentToMake { get; private set; }
        public override string Description
        {
            get
            {
                return "Adjust " + DieToAdjust.DieType + " die [ " + AdjustmentChoices.ToCommaList() + " ]";
            }
        }
        /// <summary>
        /// numericValue is the die's current value, and pitchType is not used. An amount is skipped
        /// if it is zero or would push the value out of the numerical die range. With choices {-1,
        /// +1} and the die at the maximum, only the -1 clone is returned. A null numericValue
        /// returns an empty list. Duplicate choices produce duplicate clones.
        /// </summary>
        public override IEnumerable<AbilityController> GenerateAllGiveInfoPossibilities(PitchType? pitchType, int? numericValue)
        {
            List<AbilityController> ret = new List<AbilityController>();
            
            if (numericValue.HasValue)
            {
                int die = numericValue.Value;
                foreach (int adjustment in AdjustmentChoices)
                {
                    if (die + adjustment != die
                        && die + adjustment >= Constants.MinimumNumericalDieValue
                        && die + adjustment <= Constants.MaximumNumericalDieValue)
                    {
                        AdjustDieAbilityController generatedController = (AdjustDieAbilityController)this.Clone();
                        generatedController.GiveInfo(adjustment);
                        ret.Add(generatedController);
                    }
                }
            }

            return ret;
        }
        public void GiveInfo(int adjustmentToMake)
        {
            this.AdjustmentToMake = adjustmentToMake;
        }
        /// <summary>
        /// Without a chosen amount, the first choice is used. If there are no choices, only a
        /// warning is logged and the die is left unchanged.
        /// </summary>
        public override void UseAbility()
        {
            if (!AdjustmentToMake.HasValue && AdjustmentChoices.Count() > 0)
            {
                int defaultAdjustment = AdjustmentChoices.First();
                Log.Warning("RerollDiceAbility.UseAbility called without a selected adjustment. Using the first choice: " + defaultAdjustment);
                GiveInfo(defaultAdjustment);
            }
            if (AdjustmentToMake.HasValue)
            {
                GameController.AdjustDieValue(DieToAdjust, AdjustmentToMake.Value, this);
            }
            else
            {
                Log.Warning("AdjustDie.UseAbility() was called, but no adjustment has been assigned. Assign it with GiveInfo(int) before calling Proceed().");
            }
        }
        public override void Reset()
        {
            this.AdjustmentToMake = null;
        }
        /// <summary>
        /// Only the die this controller adjusts can answer true. Either is checked the same way as
        /// Positive, so it needs at least one positive choice.
        /// </summary>
        public override bool CanAdjustDie(NumericalDie die, PositiveNegative direction)
        {
            bool ret = false;

            IEnumerable<int> choices = AdjustmentChoices;

            if (die == DieToAdjust)
            {
                switch (direction)
                {
                    case PositiveNegative.Either:
                    case PositiveNegative.Positive:
                        if (choices.Any(delegate(int number) { return number > 0; }))
                        {
                            ret = true;
                        }
                        break;
                    case PositiveNegative.Negative:
                        if (choices.Any(delegate(int number) { return number < 0; }))
                        {
                            ret = true;
                        }
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Adds up every choice on one side, whatever die is passed. With choices {-2, -1, +1, +3},
        /// Positive gives 4, and Negative or Either gives -3.
        /// </summary>
        public override int MaximumDieAdjustment(NumericalDie die, PositiveNegative direction)
        {
            int ret = 0;

            if (direction == PositiveNegative.Positive)
            {
                ret += AdjustmentChoices.Where(delegate(int i) { return i > 0; }).Sum();
            }
            else
            {
                ret += AdjustmentChoices.Where(delegate(int i) { return i < 0; }).Sum();
            }

            return ret;
        }

        /// <summary>
        /// The clone carries no chosen amount, because CopyGivenInfo moves that separately.
        /// CloneIndex records which instance it came from.
        /// </summary>
        public override object Clone()
        {
            return new AdjustDieAbilityController(GameController, Ability, DefinitionIndex, DieToAdjust, AdjustmentChoices)
            {
                CloneIndex = this.InstanceIndex,
            };
        }
        /// <summary>
        /// For a control die, one use of the chosen amount is applied and clamped to the die range,
        /// and numberOfTimesUsed is not used. For a swing die the amount is multiplied by
        /// numberOfTimesUsed before clamping: swing 3 with +1 used twice gives 5, if that is within
        /// the range. With no chosen amount, the list is empty.
        /// </summary>
        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            List<AbilityOutcome> ret = new List<AbilityOutcome>();

            if (initialPitchTypeValue.HasValue && initialControlValue.HasValue && DieToAdjust.DieType == DieType.Control)
            {
                if (this.AdjustmentToMake.HasValue)
                {
                    int newValue = Math.Max(Constants.MinimumNumericalDieValue, initialControlValue.Value + AdjustmentToMake.Value);
                    newValue = Math.Min(Constants.MaximumNumericalDieValue, newValue);
                    ret.Add(new AbilityOutcome(this, initialPitchTypeValue.Value, newValue, false, 1));
                }
            }

            if (this.AdjustmentToMake.HasValue && initialSwingValue.HasValue && DieToAdjust.DieType == DieType.Swing)
            {
                int newValue = initialSwingValue.Value + AdjustmentToMake.Value*numberOfTimesUsed;
                newValue = Math.Min(Constants.MaximumNumericalDieValue, newValue);
                newValue = Math.Max(Constants.MinimumNumericalDieValue, newValue);
                // The new swing value is passed first and the original swing value second.
                ret.Add(new AbilityOutcome(this, newValue, initialSwingValue.Value, 1));
            }

            return ret;
        }
        public override string ToString()
        {
            return string.Format("[AdjustDieAbilityController: DieToAdjust={0}, AdjustmentChoices={1}, RequiresInfoFromView={2}, AdjustmentToMake={3}, Description={4}]", DieToAdjust.DieType, AdjustmentChoices.ToRecursiveString(), RequiresInfoFromView, AdjustmentToMake, Description);
        }
        /// <summary>
        /// Only the chosen amount is copied, and only from another adjust-die controller. Any other
        /// kind of controller leaves this one unchanged.
        /// </summary>
        public override void CopyGivenInfo(AbilityController abilityController)
        {
            if (abilityController is AdjustDieAbilityController)
            {
                AdjustmentToMake = (abilityController as AdjustDieAbilityController).AdjustmentToMake;
            }
        }
        public override string ToFriendlyString()
        {
            if (AdjustmentToMake.HasValue)
            {
                return "Adjust " + DieToAdjust.DieType + " " + AdjustmentToMake.Value;
            }
            else
            {
                return "Adjust " + DieToAdjust.DieType;
            }
        }

        /// <summary>
        /// Returns the raw choices, including any zero or duplicate amounts.
        /// </summary>
        public override IEnumerable<int> GetAllDieAdjustments()
        {
            return AdjustmentChoices;
        }
    }
}
