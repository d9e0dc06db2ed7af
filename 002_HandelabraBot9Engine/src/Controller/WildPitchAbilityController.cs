/*
 * Turns certain strike pitches into a runner advance. During ThrowPitch, the pitch being evaluated
 * must be Strike, 2, true, with at least one runner on base and a result that is not contact,
 * crush or foul. When all of these hold, it sets the batter's speed to 1 and sends play to
 * WildPitchRun. That state forwards to RunRolls, where the batter is marked as not running.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class WildPitchAbilityController : CustomStateAbilityController
    {
        public WildPitchAbilityController(GameController gameController,
                                          Ability ability,
                                          int definitionIndex) : base(
                                              gameController, ability, definitionIndex, true, StateType.WildPitchRun)
        {
        }

        /// <summary>
        /// Returning false keeps the ability count when the ability is deactivated.
        /// </summary>
        public override bool SetAbilityCountToZeroOnDeactivation
        {
            get { return false; }
        }

        public override void BeforeAction(GameAction action)
        {
            if (IsCurrentState(StateType.ThrowPitch) &&
                IsEvaluatePitchAction(action) &&
                ArePitchDiceSetToValues(PitchType.Strike, 2, true) &&
                GetNumberOfRunnersOnBase() > 0 &&
                !IsContact(action) &&
                !IsCrush(action) &&
                !IsFoul(action))
            {
                TakeEffect(true);

                // Allow the runner to move a base.
                GameController.SetSpeed(ActiveBatterCardController, 1);

                SetNextState(StateType.WildPitchRun);
            }

            if (IsComingFromState(action, StateType.WildPitchRun))
            {
                if (IsGoingToRunRolls(action))
                {
                    var state = ToStateController(action) as RunRollsStateController;
                    state.IsBatterRunning = false;
                }
            }
        }

        public override void UseAbilityDuringCustomState(bool fromSavedGame)
        {
            SetNextState(StateType.RunRolls);

            SetToInEffect();
        }
    }
}
