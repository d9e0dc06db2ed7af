/*
 * A pitch result modifier that turns a corner pitch into a ball when the swing is higher than the
 * control, or lower, depending on the configured direction. CanBeUsedNow tests the same condition
 * against the current dice. AskIfPitchResultIsChanged applies it to the values it is given and
 * returns null when the result should stay as it is.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class NotFallingForItAbilityController : PitchResultModifierAbilityController
    {
        public HigherLower HigherLower { get; private set; }

        public NotFallingForItAbilityController(GameController gameController, Ability ability, int definitionIndex, HigherLower higherLower) :
            base(gameController, ability, definitionIndex, false)
        {
            HigherLower = higherLower;
            IsOptionalWhileInEffect = false;
        }

        public override bool CanBeUsedNow()
        {
            if(!IsPitchDieSetToValue(PitchType.Corner))
            {
                return false;
            }

            // Ties block use in both directions, which matches the strict comparisons in
            // AskIfPitchResultIsChanged.
            if(HigherLower == HigherLower.Higher && IsSwingDieLessThanOrEqualToControlDie())
            {
                return false;
            }

            if (HigherLower == HigherLower.Lower && IsSwingDieGreaterThanOrEqualToControlDie())
            {
                return false;
            }

            return true;
        }

        public override string ToFriendlyString()
        {
            return "A swing result " + HigherLower + " than a corner pitch is a ball.";
        }

        public override PitchResult? AskIfPitchResultIsChanged(PitchType? incomingPitchType, int? incomingControlValue, int? incomingNaturalControlValue, int? swingValue, int? naturalSwingValue)
        {
            if (incomingPitchType.HasValue && incomingControlValue.HasValue && incomingPitchType.Value == PitchType.Corner)
            {
                int? swing;
                int control;
                // A comparison with a null swing is false, so a null swing never reaches the Ball
                // result, and ties return null. For example, Lower with control 4 gives Ball for a
                // swing of 3 and null for a swing of 4.
                if ((HigherLower == HigherLower.Lower && (swing = swingValue) < (control = incomingControlValue.Value)
                    && swing.HasValue) || (HigherLower == HigherLower.Higher && (swing = swingValue) > (control = incomingControlValue.Value) && swing.HasValue))
                {
                    return PitchResult.Ball;
                }
            }

            return null;
        }
    }
}
