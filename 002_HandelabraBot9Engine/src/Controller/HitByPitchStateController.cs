/*
 * A custom state whose description says the batter was hit by a pitch and all runners advance one
 * base; the class itself only names pitcher relief as the next state.
 */
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.Engine.Controller
{
    public class HitByPitchStateController : CustomStateController
    {
        public HitByPitchStateController(GameController gameController, State state, AbilityController abilitySource)
            : base(gameController, state, StateType.HitByPitch, abilitySource)
        {
        }

        #region StateController Methods

        public override StateType? GetNextState()
        {
            return StateType.PitcherRelief;
        }

        public override string ToString()
        {
            return string.Format("The batter has been hit by a pitch and all runners advance one base.");
        }
        #endregion
    }
}
