/*
 * A pitch result modifier for ties. A strike at control 5 with swing 5, or a corner at control 6
 * with swing 6, becomes a crush, and any other corner whose swing equals the control becomes a
 * foul. Everything else, including any missing value, returns null.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class SwingForTheFencesAbilityController : PitchResultModifierAbilityController
    {
        public SwingForTheFencesAbilityController(GameController gameController, Ability ability, int definitionIndex) :
            base(gameController, ability, definitionIndex, false)
        {
        }

        public override PitchResult? AskIfPitchResultIsChanged(PitchType? incomingPitchType, int? incomingControlValue, int? incomingNaturalControlValue, int? swingValue, int? naturalSwingValue)
        {
            if(incomingPitchType.HasValue && incomingControlValue.HasValue && swingValue.HasValue)
            {
                if (incomingPitchType.Value == PitchType.Strike && incomingControlValue.Value == 5 && swingValue.Value == 5 ||
                    incomingPitchType.Value == PitchType.Corner && incomingControlValue.Value == 6 && swingValue.Value == 6)
                {
                    return PitchResult.Crush;
                }
                else if (incomingPitchType.Value == PitchType.Corner && incomingControlValue.Value == swingValue)
                {
                    return PitchResult.Foul;
                }
            }

            return null;
        }

        public override string ToFriendlyString()
        {
            return "Tied (S)5 and tied (C)6 cause a Crush. All other (C) contact attempts are Fouls.";
        }
    }
}
