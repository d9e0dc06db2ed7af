/*
 * Base class for abilities that reroll a die, once per die. It enumerates every result a reroll
 * could produce, each with its chance, so callers can weigh the ability's outcomes. The
 * enumeration works only when exactly one die was given to reroll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public abstract class DiceRerollerAbilityController : DiceModifierAbilityController
    {
        public DiceRerollerAbilityController(GameController gameController, Ability ability, int definitionIndex, bool isOptionalWhileInEffect, IEnumerable<IDie> diceToReroll, IDie ifDie, IEnumerable<int> ifNautralNumberRange, IEnumerable<PitchType> ifPitchTypes) : base(gameController, ability, definitionIndex, isOptionalWhileInEffect, diceToReroll)
        {
            this.IfDie = ifDie;
            this.IfNaturalNumberRange = ifNautralNumberRange;
            this.IfPitchTypes = ifPitchTypes;

            // DieToReroll is set only for a single die. With none or several it stays null, and
            // the outcome enumeration returns an empty list.
            if (diceToReroll != null && diceToReroll.Count() == 1)
            {
                this.DieToReroll = diceToReroll.First();
            }
        }

        public IDie DieToReroll { get; set; }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            List<AbilityOutcome> outcomes = new List<AbilityOutcome>();

            // Checks run in order: pitch die first, then control die, then swing die. Each branch
            // also needs the incoming value it keeps or replaces.
            if (this.DieToReroll != null)
            {
                if (this.DieToReroll.IsPitchDie && initialControlValue.HasValue)
                {
                    // generate a possibililty for each new pitch type that could result
                    foreach (PitchType pitchType in Enum.GetValues(typeof(PitchType)))
                    {
                        // The chance is the number of pitch die sides showing this type, divided
                        // by 6. For example, a type on 2 sides gives 2/6, about 0.33. The incoming
                        // control value is kept and marked not natural.
                        float probability = this.GameController.GetNumberOfPitchDieSides(pitchType) / 6.0f;
                        var outcome = new AbilityOutcome(this, pitchType, initialControlValue.Value, false, probability);
                        outcomes.Add(outcome);
                    }
                }
                else if (this.DieToReroll.DieType == DieType.Control && initialPitchTypeValue.HasValue)
                {
                    // generate a possibility for each possible control result.
                    for (int value = Constants.MinimumNumericalDieValue; value <= Constants.MaximumNumericalDieValue; value++)
                    {
                        // Each value in the numeric range gets an equal share, 1/NumberOfDieSides,
                        // and the new control value is marked natural.
                        float probability = 1.0f / Constants.NumberOfDieSides;
                        var outcome = new AbilityOutcome(this, initialPitchTypeValue.Value, value, true, probability);
                        outcomes.Add(outcome);
                    }
                }
                else if (this.DieToReroll.DieType == DieType.Swing && initialSwingValue.HasValue)
                {
                    // generate a possibility for each possible swing result and natural swing result (might be the same number).
                    for (int value = Constants.MinimumNumericalDieValue; value <= Constants.MaximumNumericalDieValue; value++)
                    {
                        float probability = 1.0f / Constants.NumberOfDieSides;
                        // The rerolled number is used as both the swing value and the natural
                        // swing value.
                        var outcome = new AbilityOutcome(this, value, value, probability);
                        outcomes.Add(outcome);
                    }
                }
            }

            return outcomes;
        }

        public override bool CanRerollDie(IDie die)
        {
            // Rerolls are allowed on exactly the dice this ability can modify.
            return this.DiceThatCanBeModified.Contains(die);
        }

        public override int MaximumNumberOfDieRerolls(IDie die)
        {
            // A single reroll is allowed, whatever die is passed.
            return 1;
        }
    }
}
