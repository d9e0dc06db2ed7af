/*
 * The custom game state for challenging a safe call: entering it resets the control die, and it
 * always leads to evaluating run rolls.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ChallengeCallStateController : CustomStateController
    {
        public ChallengeCallStateController(GameController gameController, State state, AbilityController abilitySource) : base(gameController, state, StateType.ChallengeCall, abilitySource)
        {
        }

        public override void EnterState()
        {
            // Clears the control die so that a roll made during the challenge starts from a reset
            // die.
            this.GameController.ResetControlDie();
        }

        public override StateType? GetNextState()
        {
            return StateType.EvaluateRunRolls;
        }


        public override string ToString()
        {
            return $"The pitcher can challenge the safe call and try and get them out.";
        }
    }
}
