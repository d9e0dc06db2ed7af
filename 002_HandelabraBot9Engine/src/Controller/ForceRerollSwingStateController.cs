/*
 * A custom state that always leads on to throwing the pitch.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ForceRerollSwingStateController : CustomStateController
    {
        public ForceRerollSwingStateController(GameController gameController, State state, AbilityController abilitySource) : base(gameController, state, StateType.ForceRerollSwing, abilitySource)
        {
        }

        public override StateType? GetNextState()
        {
            return StateType.ThrowPitch;
        }
    }
}
