/*
 * Brings the next batter up: it changes the batter unless the state is resumed from a saved game,
 * resets the pitch count, and for a switch hitter opens a handedness choice, then always moves on
 * to ChoosePitchTokens.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class BatterSwitchStateController : StateController
    {
        public BatterSwitchStateController(GameController gameController, PhaseController phaseController, Handelabra.Bot9.Engine.Model.State state) : base(gameController, phaseController, state, null)
        {
        }
        public override void RunState(bool fromSavedGame)
        {
            // Only a fresh entry changes the batter; a resumed state keeps the batter it was
            // loaded with.
            if (!fromSavedGame)
            {
                GameController.ChangeBatter();
            }

            GameController.ResetPitchCount();
            if (this.ActiveBatterCardController.IsHandedness(Handedness.Switch))
            {
                GameController.ActivateHandedness(ActiveBatterCardController);
            }
        }

        public override Engine.Model.StateType? GetNextState()
        {
            return StateType.ChoosePitchTokens;
        }
        public override string ToString()
        {
            return "The next batter steps up to the plate.";
        }
    }
}
