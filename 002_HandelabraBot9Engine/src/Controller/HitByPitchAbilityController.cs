/*
 * Changes a Ball thrown with a control value of 1, both natural and final, into a Hit By Pitch.
 * BeforeAction asks AskIfPitchResultIsChanged about each pitch evaluation. On a match it routes
 * play to the HitByPitch custom state and rewrites the pitch result. UseAbilityDuringCustomState
 * then advances runners one base. GetAbilityOutcomePossibilities runs the same test to predict
 * that result.
 */
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// An <see cref="Ability"/> that has the batter get hit by the pitch.
    /// </summary>
    public class HitByPitchAbilityController : CustomStateAbilityController
    {
        public HitByPitchAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, false, StateType.HitByPitch)
        {
        }

        public override void BeforeAction(GameAction action)
        {
            if (action is EvaluatePitchResultAction)
            {
                EvaluatePitchResultAction a = action as EvaluatePitchResultAction;
                // A null result means the dice do not meet the hit-by-pitch condition, and the
                // pitch evaluation is left untouched.
                PitchResult? newPitchResult = AskIfPitchResultIsChanged(a);
                if (newPitchResult != null)
                {
                    // The next state is set before the pitch result is changed, so play enters
                    // HitByPitch instead of the normal path.
                    TakeEffect(false);
                    SetNextState(StateType.HitByPitch);
                    GameController.SetPitchResult(a, newPitchResult.Value, this);
                }
            }
        }

        public override void UseAbilityDuringCustomState(bool fromSavedGame)
        {
            // When the state is resumed from a saved game, the runners are not advanced here.
            if (!fromSavedGame)
            {
                GameController.AdvanceRunners(AdvanceRunnersReason.HitByPitch, 1, true);
            }
        }

        public override string ToFriendlyString()
        {
            return "(B)[1] is Hit by Pitch.";
        }

        public override PitchResult? AskIfPitchResultIsChanged(PitchType? incomingPitchType, int? incomingControlValue, int? incomingNaturalControlValue, int? swingValue, int? naturalSwingValue)
        {
            // Every value must be known. A Ball whose control was adjusted to 1 but whose natural
            // roll was not 1, or the reverse, does not qualify.
            if (incomingPitchType != null
                && incomingNaturalControlValue != null
                && incomingControlValue != null
                && incomingPitchType == PitchType.Ball
                && incomingNaturalControlValue == 1
                && incomingControlValue == 1)
            {
                return PitchResult.HitByPitch;
            }
            return null;
        }

        public override IEnumerable<AbilityOutcome> GetAbilityOutcomePossibilities(
            PitchType? initialPitchTypeValue,
            int? initialControlValue,
            int? initialSwingValue,
            int numberOfTimesUsed = 1,
            PitchResult? pitchResult = null)
        {
            if (initialPitchTypeValue != null && initialControlValue != null && initialSwingValue != null)
            {
                // The known control value is passed as both the final and the natural control, so
                // the prediction assumes an unmodified control roll. The swing value is likewise
                // passed twice.
                PitchResult? result = AskIfPitchResultIsChanged(
                    (PitchType)initialPitchTypeValue,
                    (int)initialControlValue,
                    (int)initialControlValue,
                    (int)initialSwingValue,
                    (int)initialSwingValue);
                if (result != null)
                {
                    AbilityOutcome outcome = new AbilityOutcome(this, (PitchResult)result, 1f);
                    return new AbilityOutcome[] { outcome };
                }
            }
            return null;
        }
    }
}
