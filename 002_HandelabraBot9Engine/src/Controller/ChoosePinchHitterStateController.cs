/*
 * The custom state in which the batting side may bring in a pinch hitter; it always continues to
 * the batter switch state.
 */
using Handelabra.Bot9.Engine.Model;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ChoosePinchHitterStateController : CustomStateController
    {
        public ChoosePinchHitterStateController(GameController gameController, State state, AbilityController abilitySource) : base(gameController, state, StateType.ChoosePinchHitter, abilitySource)
        {
        }

        public override StateType? GetNextState()
        {
            return StateType.BatterSwitch;
        }


        public override string ToString()
        {
            return $"The batter can select a Pinch Hitter from outside of the game.";
        }
    }
}
