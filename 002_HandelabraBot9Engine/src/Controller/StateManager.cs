using System;
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// The <see cref="StateManager"/> operates on the Game's <see cref="State"/> and keeps it in sync with
    /// the <see cref="StateController"/> that handles the real implementation of the game. In other words: the State
    /// is the data, and the StateController is the logic and game as the players see it.
    /// </summary>
    public class StateManager
    {
        /// <summary>
        /// The <see cref="GameController"/> this <see cref="StateManager"/> belongs to.
        /// </summary>
        public GameController GameController { get; private set; }
        /// <summary>
        /// The <see cref="PhaseController"/>s in the game.
        /// </summary>
        public IEnumerable<PhaseController> PhaseControllers => _phaseControllers;
        /// <summary>
        /// The <see cref="StateController"/> that is being operated on.
        /// </summary>
        public StateController CurrentStateController { get; private set; }
        /// <summary>
        /// The <see cref="PhaseController"/> that is being operated on currently.
        /// </summary>
        public PhaseController CurrentPhaseController { get; private set; }
        /// <summary>
        /// The <see cref="StateController"/> that should be routed to at the end of this transaction.
        /// May be set to null after the transaction is done.
        /// </summary>
        public StateController OverrideNextState
        {
            get
            {
                var overrideNextState = GameController.Game.OverrideNextState;
                if (overrideNextState != null)
                {
                    // True lets a custom controller be created when the stored state has no
                    // built-in controller. Each read can therefore make a new instance.
                    return FindStateController(overrideNextState,true);
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    // Only the State is stored on the Game; the controller is looked up again on
                    // read, so the override survives a save.
                    GameController.Game.SetOverrideNextState(value.State);
                }
                else
                {
                    GameController.Game.SetOverrideNextState(null);
                }
                
            }
        }
        /// <summary>
        /// The list of <see cref="PhaseController"/>s.
        /// </summary>
        private List<PhaseController> _phaseControllers;

        /// <summary>
        /// Initializes a new StateManager for this game.
        /// </summary>
        public StateManager(GameController gameController)
        {
            GameController = gameController;
        }

        /// <summary>
        /// Sets up the <see cref="StateManager"/> for this game.
        /// Must be called to setup the <see cref="PhaseController"/>s and restore any saved game state.
        /// </summary>
        public void Setup()
        {
            CreatePhaseControllers();
   
            // This needs the phase controllers built first, because the lookup searches them.
            StateController saved = FindSavedStateController();

            if (saved != null)
            {
                // Set this without entering the state (that is done by RunCurrentState instead)
                SetCurrentState(saved, false);
            }
        }

        /// <summary>
        /// Creates all of the <see cref="PhaseController"/>s for this game.
        /// </summary>
        private void CreatePhaseControllers()
        {
            _phaseControllers = new List<PhaseController>();

            // Create a PhaseController for each Phase in the game
            foreach (var phase in GameController.Game.Phases)
            {
                PhaseController phaseController = new PhaseController(GameController, phase);
                _phaseControllers.Add(phaseController);
            }
        }

        /// <summary>
        /// Finds the <see cref="PhaseController"/> that has the <see cref="PhaseType"/>.
        /// </summary>
        /// <param name="phaseType">The <see cref="PhaseType"/> to find a <see cref="PhaseController"/> for.</param>
        /// <returns>The matching <see cref="PhaseController"/>, or null if none were found.</returns>
        public PhaseController FindPhaseController(PhaseType phaseType)
        {
            // The first match is returned; null means no phase has this type.
            return PhaseControllers.Where(pc => pc.Phase.PhaseType == phaseType).FirstOrDefault();
        }

        /// <summary>
        /// Sets the next <see cref="State"/> to go to.
        /// </summary>
        /// <param name="type">The <see cref="StateType"/> of the next <see cref="State"/>.</param>
        /// <param name="abilitySource">The <see cref="AbilityController"/> the next <see cref="State"/> is being set from.</param>
        public void SetNextState(StateType type, AbilityController abilitySource = null)
        {
            // Only built-in controllers are matched by type, and the first one found in phase
            // order wins.
            StateController state = FindStateController(type);
            // If the existing StateController is not found, check if there is an AbilityController with that StateType
            // If there is, then we can create a new "custom" StateController using the AbilityController specific type StateType
            if (state == null && abilitySource != null)
            {
                // The custom state is built in the current phase and is tied to the ability's
                // Ability.
                State s = new State(GameController.CurrentPhaseController.Phase, type, abilitySource.Ability);
                state = FindStateController(s, true);
            }
            // If nothing is found, any override already set stays in place.
            if (state != null)
            {
                OverrideNextState = state;
            }
        }

        /// <summary>
        /// Sets the next state to be activated to the <see cref="StateController"/>.
        /// </summary>
        /// <param name="stateController">The next <see cref="StateController"/> to activate.</param>
        public void SetNextState(StateController stateController)
        {
            OverrideNextState = stateController;
        }

        /// <summary>
        /// Finds the next <see cref="StateController"/> to be set.
        /// </summary>
        /// <param name="allowNull">False if a missing next state should throw an exception.</param>
        /// <returns>The next <see cref="StateController"/>, or null if none was found.</returns>
        public StateController FindNextStateController(bool allowNull)
        {
            StateController result = null;

            // An override always wins over the current state's own GetNextState choice.
            if (OverrideNextState != null)
            {
                result = OverrideNextState;
            }
            else
            {
                // No current state, so default to the first one we can find
                if (CurrentStateController == null)
                {
                    // The first state of the first phase is where a fresh game starts.
                    PhaseController firstPhaseController = PhaseControllers.FirstOrDefault();
                    if (firstPhaseController != null)
                    {
                        StateController firstState = firstPhaseController.StateControllers.FirstOrDefault();
                        if (firstState != null)
                        {
                            result = firstState;
                        }
                    }
                }
                else
                {
                    StateType? nextStateType = CurrentStateController.GetNextState();
                    if (nextStateType != null)
                    {
                        var nextStateController = FindStateController(nextStateType.Value);
                        // A missing controller is only logged here, and null is still returned.
                        if (nextStateController == null && !allowNull)
                        {
                            Log.Error("Next state controller is null for state: " + nextStateType);
                        }
                        result = nextStateController;
                    }
                    else if(!allowNull)
                    {
                        // When the next state type is null and allowNull is false, an exception is
                        // thrown.
                        throw new Exception();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Calls RunState on the current <see cref="StateController"/>.
        /// </summary>
        /// <param name="fromSavedGame">True if the current state is being run on a loaded game.</param>
        public void RunCurrentState(bool fromSavedGame)
        {
            if (CurrentStateController != null)
            {
                CurrentStateController.RunState(fromSavedGame);
            }
        }

        /// <summary>
        /// Sets the Current State to be the given <see cref="StateController"/>.
        /// </summary>
        /// <param name="stateController">The <see cref="StateController"/> to set to.</param>
        /// <param name="enterState">True if <see cref="StateController.EnterState"/> should be called as well for the new state.</param>
        public void SetCurrentState(StateController stateController, bool enterState)
        {
            if (stateController != null)
            {
                if (CurrentStateController != null)
                {
                    // BaseLeaveState runs before LeaveState, so the common reset happens even if
                    // an override skips base.
                    CurrentStateController.BaseLeaveState();
                    CurrentStateController.LeaveState(stateController);
                }

                PhaseController phaseController = stateController.PhaseController;

                // The phase follows the controller's own PhaseController, which is null for custom
                // states.
                CurrentPhaseController = phaseController;
                CurrentStateController = stateController;

                if (enterState)
                {
                    // The override is cleared only when the state is entered, so a restore with
                    // enterState false keeps it.
                    OverrideNextState = null;
                    CurrentStateController.EnterState();
                }
            }
            else
            {
                Log.Error("SetCurrentState called with a null state!");
            }
        }

        /// <summary>
        /// Finds the <see cref="StateController"/> for the given <see cref="State"/>.
        /// </summary>
        /// <param name="state">The <see cref="State"/> to find the <see cref="StateController"/> for.</param>
        /// <param name="createIfNotFound">True if a <see cref="CustomStateController"/> should be created if none exists.</param>
        /// <returns>The matching <see cref="StateController"/> or null if none was found/created.</returns>
        public StateController FindStateController(State state, bool createIfNotFound)
        {
            // First try to find an existing one in the PhaseControllers
            StateController stateController = PhaseControllers.SelectMany(p => p.StateControllers)
                .Where(s => s.State == state)
                .FirstOrDefault();

            // if not found, and create if not found is set, create a custom state controller
            if (stateController == null && createIfNotFound && state != null)
            {
                AbilityController abilityController = GameController.FindAbilityController(state.AbilitySource);
                // The custom controller is made new each time and is not cached, so reference
                // comparisons between lookups can fail.
                stateController = StateControllerFactory.CreateCustomInstance(GameController, state, state.StateType, abilityController);
            }
            
            return stateController;
        }

        public StateController FindStateController(StateType stateType)
        {
            return PhaseControllers.SelectMany(p => p.StateControllers)
                  .Where(s => s.StateType == stateType)
                  .FirstOrDefault();
        }

        public StateController FindSavedStateController()
        {
            // Basically just gets the current state and finds the StateController for it.
            State state = GameController.Game.State;
            // Custom states can be rebuilt from save data through createIfNotFound.
            return FindStateController(state, true);
        }

    }
}
