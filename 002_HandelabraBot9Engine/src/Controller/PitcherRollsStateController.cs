/*
 * Runs the pitcher's roll of the pitch and control dice together. Entering the state clears both
 * dice. Running it rolls them only if neither is set, then fires the pitcher's start-of-state
 * abilities. Leaving the state drops the pitcher's Double activations.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class PitcherRollsStateController : StateController
    {
        public PitcherRollsStateController(GameController gameController, PhaseController phaseController, State state) : base(gameController, phaseController, state) {}

        public override void EnterState()
        {
            Game.PitchDie.Reset();
            Game.ControlDie.Reset();
        }

        public override void RunState(bool fromSavedGame)
        {
            if (!Game.PitchDie.IsSet && !Game.ControlDie.IsSet)
            {
                GameController.ActivateDice(new IDie[]{Game.PitchDie, Game.ControlDie}, RollDiceReason.PitchRoll, ActivePitcherCardController, 
                    activation=>
                    {
                        // This callback deactivates every Double ability activation, whichever
                        // card it belongs to.
                        GameController.DeactivateAll(a=>a is AbilityActivation && ((AbilityActivation)a).AbilityController.AbilityType == AbilityType.Double);
                    });
            }
         
            GameController.ActivateStartOfStateAbilities(ActivePitcherCardController);
        }

        public override void LeaveState(StateController nextState)
        {
            // Unlike the callback above, this targets only the active pitcher's Double
            // activations. Overriding LeaveState replaces the base method's deactivation of
            // everything.
            GameController.DeactivateAll(a=>
                a is AbilityActivation && 
                ((AbilityActivation)a).AbilityController.CardController == ActivePitcherCardController && 
                ((AbilityActivation)a).AbilityController.AbilityType == AbilityType.Double);
        }

        public override StateType? GetNextState()
        {
            return StateType.ModifyPitchRoll;
        }

        public override string ToString()
        {
            return $"The Pitching Player simultaneously rolls the Pitch and Control dice.";
        }
    }
}
