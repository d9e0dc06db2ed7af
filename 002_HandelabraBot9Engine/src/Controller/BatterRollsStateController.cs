/*
 * Runs the batter's swing roll. Entering the state clears the swing die. Running it asks for a
 * roll and then triggers the batter's start-of-state abilities. The flow always moves on to
 * ModifySwingRoll.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class BatterRollsStateController : StateController
    {
        public BatterRollsStateController(GameController gameController, PhaseController phaseController, State state) : base(gameController, phaseController, state) {}

        public override void EnterState()
        {
            GameController.ResetSwingDie();
        }
        public override void RunState(bool fromSavedGame)
        {
            // A roll is requested only while the die is unset, so running the state again on an
            // already-rolled die does not roll it a second time.
            if (!Game.SwingDie.IsSet)
            {
                GameController.ActivateDice(new IDie[]{Game.SwingDie}, RollDiceReason.SwingRoll, ActiveBatterCardController);
            }

            GameController.ActivateStartOfStateAbilities(ActiveBatterCardController);
        }

        public override StateType? GetNextState()
        {
            return StateType.ModifySwingRoll;
        }

        public override string ToString()
        {
            return $"The Batter rolls the Swing die.";
        }
    }
}
