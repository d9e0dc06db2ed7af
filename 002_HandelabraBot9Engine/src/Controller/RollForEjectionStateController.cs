/*
 * The custom state in which the pitcher rolls for ejection. Entering it resets the control die so
 * the ejection roll starts from a fresh die, and when it ends the game always moves on to choosing
 * pitch tokens.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class RollForEjectionStateController : CustomStateController
    {
        public RollForEjectionStateController(GameController gameController,
                                              State state,
                                              AbilityController abilitySource) : base(
                                                  gameController,
                                                  state,
                                                  StateType.RollForEjection,
                                                  abilitySource)
        {
        }

        public override void EnterState()
        {
            GameController.ControlDie.Reset();
        }

        public override StateType? GetNextState()
        {
            return StateType.ChoosePitchTokens;
        }

        public override string ToString()
        {
            // string.Format with no arguments just returns the text unchanged.
            return string.Format("The pitcher rolls to see if they are ejected or not.");
        }
    }
}
