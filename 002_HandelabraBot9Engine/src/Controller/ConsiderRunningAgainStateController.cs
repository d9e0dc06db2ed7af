/*
 * A custom state in which the batter decides whether to keep running; it does no work of its own
 * and names pitcher relief as the state that follows.
 */
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ConsiderRunningAgainStateController : CustomStateController
    {
        public ConsiderRunningAgainStateController(GameController gameController, State state, AbilityController abilitySource)
            : base(gameController, state, StateType.ConsiderRunningAgain, abilitySource)
        {
        }

        #region StateController Methods

        /// <summary>
        /// This fixed value applies unless an ability sets a different next state, as Good Jump
        /// does by choosing run rolls.
        /// </summary>
        public override StateType? GetNextState()
        {
            return StateType.PitcherRelief;
        }

        public override string ToString()
        {
            return string.Format("The batter is given a chance to decide if they want to continue running or not.");
        }
        #endregion
    }
}
