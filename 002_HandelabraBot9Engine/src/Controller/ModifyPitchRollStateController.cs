/*
 * Lets the pitcher use abilities after the pitch roll: start-of-state abilities fire, then the
 * continue check runs for the pitching team, and the flow moves on to UpdateFatigue.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ModifyPitchRollStateController : StateController
    {
        public ModifyPitchRollStateController(GameController gameController, PhaseController phaseController, State state) : base(gameController, phaseController, state) {}

        public override void RunState(bool fromSavedGame)
        {
            GameController.ActivateStartOfStateAbilities(ActivePitcherCardController);
            GameController.ActivateContinueIfApplicable(PitchingTeam);
        }

        public override StateType? GetNextState()
        {
            return StateType.UpdateFatigue;
        }

        /// <summary>
        /// Overrides the base LeaveState, so instead of deactivating everything it deactivates only
        /// the pitcher's activated abilities and sets the pitcher's choose-any count to 0.
        /// </summary>
        public override void LeaveState(StateController nextState)
        {
            DeactivateAllAbilities(ActivePitcherCardController);
            GameController.SetPlayerChooseAnyCount(ActivePitcherCardController, null, 0);
        }

        public override string ToString()
        {
            return $"The Pitcher uses any Abilities and/or penalties from their Trait and Stare-Down results.";
        }
    }
}
