/*
 * Ability that flips one chosen die. It can be made conditional on another die and a range of
 * natural values, which are stored in the inherited IfDie and IfNaturalNumberRange. UseAbility
 * asks the game controller to flip the die. GetAbilityOutcomePossibilities predicts the single
 * result of one flip for planning without changing the die.
 */
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;


namespace Handelabra.Bot9.Engine.Controller
{
    public class FlipDieAbilityController : DiceModifierAbilityController
    {
        public IDie Die { get; private set; }

        public FlipDieAbilityController(GameController gameController, Ability ability, int definitionIndex, IDie dieToFlip, IDie ifDie, IEnumerable<int> ifNaturalNumberRange)
            : base(gameController, ability, definitionIndex, true, new IDie[] { dieToFlip })
        {
            Die = dieToFlip;
            IfDie = ifDie;
            IfNaturalNumberRange = ifNaturalNumberRange;
        }

        public override void UseAbility()
        {
            GameController.FlipDie(Die, this);
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(PitchType? initialPitchTypeValue, int? initialControlValue, int? initialSwingValue, int numberOfTimesUsed = 1, PitchResult? pitchResult = null)
        {
            List<AbilityOutcome> outcomes = new List<AbilityOutcome>();

            // A second flip would return the die to where it started, so only one outcome is
            // produced whatever numberOfTimesUsed is.
            if (numberOfTimesUsed > 1)
                Log.Warning("Flipping a die more than once would just alternate between the original value and the flipped value.");

            // For pitch-side dice, both the initial pitch and control values must be known. A
            // numerical die here has its flipped value placed in the control slot; a pitch die has
            // its flipped value placed in the pitch slot.
            if (Die.DieType == DieType.Pitch || Die.DieType == DieType.Control)
            {
                if (initialPitchTypeValue.HasValue && initialControlValue.HasValue)
                {
                    if (Die.IsNumerical)
                    {
                        int? flippedValue = (Die as NumericalDie).GetFlippedValue();
                        outcomes.Add(new AbilityOutcome(this, initialPitchTypeValue.Value, flippedValue.Value));
                    }
                    else
                    {
                        if (Die.IsPitchDie)
                        {
                            PitchType? flippedValue = (Die as Die<PitchType?>).GetFlippedValue();
                            outcomes.Add(new AbilityOutcome(this, flippedValue.Value, initialControlValue.Value));
                        }
                    }
                }
            }
            else if (Die == SwingDie)
            {
                if (SwingDie.CurrentValue.HasValue)
                {
                    NumericalDie swing = Die as NumericalDie;
                    int? flipped = swing.GetFlippedValue();
                    if (flipped.HasValue)
                        outcomes.Add(new AbilityOutcome(this, flipped.Value, swing.CurrentValue.Value));
                }
            }
            return outcomes;
        }
        public override string ToFriendlyString()
        {
            return "Flip " + Die.DieType;
        }

    }
}
