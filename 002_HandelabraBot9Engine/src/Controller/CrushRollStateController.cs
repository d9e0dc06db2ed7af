/*
 * Game state in which the batter rolls the swing die again after crushing the ball. Entering the
 * state clears the die. Running it fires start-of-state abilities and then asks for the roll, and
 * the next state is always EvaluateCrushRoll.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class CrushRollStateController : StateController
    {
        public CrushRollStateController(GameController gameController, PhaseController phaseController, State state)
            : base(gameController, phaseController, state, null)
        {
        }

        public override void EnterState()
        {
            Game.SwingDie.Reset();
        }

        public override void RunState(bool fromSavedGame)
        {
            // Start-of-state abilities are activated ahead of the dice request.
            GameController.ActivateStartOfStateAbilities(ActiveBatterCardController);
            GameController.ActivateDice(new IDie[] { Game.SwingDie }, RollDiceReason.CrushRoll, ActiveBatterCardController);
        }

        public override StateType? GetNextState()
        {
            return StateType.EvaluateCrushRoll;
        }

        public override string ToString()
        {
            return string.Format("The Batter has crushed the ball and rolls again to see what happens.");
        }
    }
}
