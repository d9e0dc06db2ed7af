/*
 * Before the pitch, lets a switch-hitting batter choose a batting hand, then moves on to
 * ChoosePitchTokens.
 */
using Handelabra.Bot9.Engine.Model;
namespace Handelabra.Bot9.Engine.Controller
{
    public class PrepareToBatStateController : StateController
    {
        public PrepareToBatStateController(GameController gameController, PhaseController phaseController, State state) : base(gameController, phaseController, state) {}

        public override void RunState(bool fromSavedGame)
        {
            // A batter with any other handedness skips the choice, so for that batter the state
            // does nothing.
            if (ActiveBatterCardController.IsHandedness(Handedness.Switch))
            {
                GameController.ActivateHandedness(ActiveBatterCardController);
            }
        }

        public override StateType? GetNextState()
        {
            return StateType.ChoosePitchTokens;
        }

        public override string ToString()
        {
            return $"If the batter is a Switch hitter, they select which hand they will bat with.";
        }
    }
}
