/*
 * Game action that flips a die and keeps the die's value as it was when the action was built, in
 * one of two nullable properties depending on the die kind.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class FlipDieAction : GameAction
    {
        public IDie DieToFlip { get; private set; }

        //current values of the die
        public PitchType? PreviousPitchTypeValue { get; private set; }
        public int? PreviousNumericalValue { get; private set; }

        public FlipDieAction(GameController gameController, IDie die, AbilityController abilitySource)
            : base(gameController, abilitySource)
        {
            DieToFlip = die;
            // At most one previous-value property is filled: numerical dice set
            // PreviousNumericalValue, pitch dice set PreviousPitchTypeValue, and an unrolled die
            // leaves both null.
            if (die.IsNumerical)
            {
                NumericalDie numDie = (NumericalDie)die;
                if (numDie.CurrentValue.HasValue)
                    PreviousNumericalValue = numDie.CurrentValue.Value;
            }
            else
                if (die.IsPitchDie)
            {
                Die<PitchType?> pitchDie = (Die<PitchType?>)die;
                if (pitchDie.CurrentValue.HasValue)
                    PreviousPitchTypeValue = pitchDie.CurrentValue.Value;
            }

        }

        public override void DoAction()
        {
            DieToFlip.FlipDie();
        }
    }
}
