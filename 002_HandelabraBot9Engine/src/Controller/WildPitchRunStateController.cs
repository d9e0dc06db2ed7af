/*
 * A custom state for a wild-pitch run that always leads next to ChoosePitchTokens.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class WildPitchRunStateController : CustomStateController
    {
        public WildPitchRunStateController(GameController gameController, State state, AbilityController abilitySource) 
            : base(gameController, state, StateType.WildPitchRun, abilitySource)
        {
        }

        public override StateType? GetNextState()
        {
            return StateType.ChoosePitchTokens;
        }
    }
}
