using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// A <see cref="GameAction"/> used to change a state from one to another.
    /// </summary>
    public class StateChangeAction : GameAction
    {
        /// <summary>
        /// The backing field for the ToState.
        /// </summary>
        private StateController _toStateController;
        /// <summary>
        /// The StateManager for this action.
        /// </summary>
        public StateManager StateManager { get; private set; }
        /// <summary>
        /// The <see cref="StateController"/> being changed from.
        /// </summary>
        public StateController FromStateController { get; private set; }
        /// <summary>
        /// The <see cref="StateController"/> being changed to.
        /// </summary>
        public StateController ToStateController
        {
            get
            {
                if (HasStateChanged)
                {
                    return _toStateController;
                }
                // Before DoAction this is worked out fresh on each read, so it can change if the
                // override changes.
                return StateManager.FindNextStateController(false);
            }
        }
        /// <summary>
        /// Whether the state has changed. This will be set to True after the first call to DoAction.
        /// </summary>
        public bool HasStateChanged { get; private set; }

        /// <summary>
        /// Initializes a <see cref="StateChangeAction"/>.
        /// </summary>
        /// <param name="gameController">The <see cref="GameController"/>.</param>
        /// <param name="stateManager">The <see cref="StateManager"/>.</param>
        /// <param name="abilitySource">The <see cref="AbilityController"/>, if any, that initiated this action.</param>
        public StateChangeAction(GameController gameController, StateManager stateManager, AbilityController abilitySource = null) : base(gameController, abilitySource)
        {
            StateManager = stateManager;
            FromStateController = StateManager.CurrentStateController;
            HasStateChanged = false;
        }

        /// <summary>
        /// DoAction will perform the state change, and modify the current <see cref="StateController"/>.
        /// </summary>
        public override void DoAction()
        {
            // The next controller is fixed here, before any state changes, and the result is saved
            // so later reads are stable.
            _toStateController = StateManager.FindNextStateController(false);
            // Sets the state on the Game's State (StateMachine version of state)
            GameController.Game.SetCurrentState(_toStateController.State);
            // This is set before SetCurrentState, so the getter returns the saved controller
            // during enter and leave callbacks.
            HasStateChanged = true;

            // Sets this new state controller as the current one
            StateManager.SetCurrentState(_toStateController, true);
        }

        /// <summary>
        /// The string representation of the <see cref="GameAction"/>.
        /// </summary>
        /// <returns>String representing the <see cref="GameAction"/>.</returns>
        public override string ToString()
        {
            var fromState = FromStateController != null ? $"{FromStateController.State.StateType}" : "null";
            // Before DoAction this calls FindNextStateController(false), which can throw.
            var toState = ToStateController != null ? $"{ToStateController.State.StateType}" : " null";
            return $"State Change From {fromState} To {toState}";
        }
    }
}
