/*
 * Settles a crushed 6 using the control die rolled for the fielding check. A 6 means the ball is
 * caught and counts as an out. Any other value is a home run that advances runners four bases.
 * Either way, play moves on to PitcherRelief.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class HomeRunCheckStateController : StateController
    {
        public HomeRunCheckStateController(GameController gameController, PhaseController phaseController, State state)
            : base(gameController, phaseController, state, null)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            // When the state is resumed from a saved game, no outcome is applied here.
            if (!fromSavedGame)
            {
                var controlDie = Game.ControlDie;
                if (controlDie.CurrentValue.HasValue && controlDie.CurrentValue.Value == 6)
                    GameController.IncreaseOuts(OutReason.HomeRunCaught, null);
                else
                    GameController.AdvanceRunners(AdvanceRunnersReason.HomeRun, 4);
            }
        }

        public override StateType? GetNextState()
        {
            return StateType.PitcherRelief;
        }

        public override string ToString()
        {
            return string.Format("The Swing and Control dice are compared to see if a home run has occurred...");
        }
    }
}
