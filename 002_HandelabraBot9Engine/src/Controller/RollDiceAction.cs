/*
 * Rolls a set of dice for a stated reason and records each natural roll in the journal. Numerical
 * dice and pitch dice are handled separately, each cast to its concrete type to read the natural
 * value; a die that is neither kind is not rolled.
 */
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class RollDiceAction : GameAction
    {
        public IEnumerable<IDie> Dice { get; private set; }
        public RollDiceReason RollDiceReason { get; private set; }
        /// <summary>
        /// Each holds the natural value of the last die of its kind that was rolled; it stays null
        /// until DoAction runs, or if Dice has no die of that kind.
        /// </summary>
        public PitchType? NaturalPitchTypeRollResult { get; private set; }
        public int? NaturalNumericalRollResult { get; private set; }

        /// <summary>
        /// True for the five reroll reasons and false for any first roll.
        /// </summary>
        public bool IsRerolling
        {
            get
            {
                return RollDiceReason == RollDiceReason.Reroll || RollDiceReason == RollDiceReason.RerollControl
                       || RollDiceReason == RollDiceReason.RerollCrush || RollDiceReason == RollDiceReason.RerollPitch
                       || RollDiceReason == RollDiceReason.RerollSwing;
            }
        }

        public RollDiceAction(GameController gameController, IEnumerable<IDie> diceToRoll, RollDiceReason reason, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            this.Dice = diceToRoll;
            this.RollDiceReason = reason;
        }

        public override string ToString()
        {
            string dieTypes = Dice.Select(d => d.DieType).ToRecursiveString(", ");
            return string.Format("[RollDiceAction: Dice={0}, RollDiceReason={1}, NaturalPitchTypeRollResult={2}, NaturalNumericalRollResult={3}]", dieTypes, RollDiceReason, NaturalPitchTypeRollResult, NaturalNumericalRollResult);
        }

        public override void DoAction()
        {
            // With two numerical dice, NaturalNumericalRollResult ends up as the second die's
            // value, though both rolls are written to the journal.
            foreach (IDie d in Dice)
            {
                if (d.IsNumerical)
                {
                    NumericalDie numDie = (NumericalDie)d;
                    d.RollDie(this.RollDiceReason);
                    this.GameController.Game.Journal.RecordRollDieEntry(numDie, numDie.NaturalValue.Value);
                    NaturalNumericalRollResult = numDie.NaturalValue;
                }
                else if (d.IsPitchDie)
                {
                    Die<PitchType?> die = (Die<PitchType?>)d;
                    die.RollDie(RollDiceReason);
                    this.GameController.Game.Journal.RecordRollDieEntry(die, die.NaturalValue.Value);
                    NaturalPitchTypeRollResult = die.NaturalValue;
                }
            }
        }
    }
}
