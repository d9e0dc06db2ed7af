/*
 * State in which the batter may apply abilities to the swing roll. Running it opens the batter's
 * start-of-state abilities and a continue option for the batting team, and leaving it closes them
 * and resets the batter's choose-any count to zero. It always leads to ThrowPitch.
 */
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ModifySwingRollStateController : StateController
    {
        public ModifySwingRollStateController(GameController gameController, PhaseController phaseController, Handelabra.Bot9.Engine.Model.State state) : base(gameController, phaseController, state, null)
        {
        }
        public override void RunState(bool fromSavedGame)
        {
            GameController.ActivateStartOfStateAbilities(this.ActiveBatterCardController);
            GameController.ActivateContinueIfApplicable(this.BattingTeam, null);
        }

        public override void LeaveState(Controller.StateController nextState)
        {
            this.DeactivateAllAbilities(this.ActiveBatterCardController);
            // Clears the batter's choose-any allowance before the next state begins.
            this.GameController.SetPlayerChooseAnyCount(this.ActiveBatterCardController, null, 0);
        }

        public override Engine.Model.StateType? GetNextState()
        {
            return StateType.ThrowPitch;
        }

        public override string ToString()
        {
            return string.Format("The Batter may apply any Abilities and/or penalties from their Trait and Stare-Down results.");
        }
    }
}
