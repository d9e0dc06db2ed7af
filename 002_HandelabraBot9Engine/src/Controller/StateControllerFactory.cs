using System;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// Used to create <see cref="StateController"/>s.
    /// </summary>
    public class StateControllerFactory
    {
        /// <summary>
        /// Creates the <see cref="StateController"/> for the given state.
        /// </summary>
        /// <param name="gameController">The <see cref="GameController"/>.</param>
        /// <param name="phaseController">The <see cref="PhaseController"/> the state belongs to.</param>
        /// <param name="state">The <see cref="State"/> to create a <see cref="StateController"/> for.</param>
        /// <returns>The new <see cref="StateController"/>, or null if none could be created.</returns>
        public static StateController CreateInstance(GameController gameController, PhaseController phaseController, State state)
        {
            StateController stateController = null;
            // The class is found by naming convention: "{namespace}.{StateType}StateController".
            // Renaming a state class or a StateType value without the other breaks this lookup.
            string stateClassName = $"{typeof(StateController).Namespace}.{state.StateType}{nameof(StateController)}";

            try
            {
                Type stateType = Type.GetType(stateClassName);
                if (stateType != null)
                {
                    // The target type needs a constructor taking (GameController, PhaseController,
                    // State) in that order; otherwise Activator throws and the catch below logs
                    // it.
                    object s = Activator.CreateInstance(stateType, gameController, phaseController, state);
                    // An object that is not a StateController is thrown away, and null is
                    // returned.
                    if (s != null && s is StateController)
                    {
                        stateController = (StateController)s;
                    }
                }
                else
                {
                    Log.Warning($"No class exists for {state.StateType}{nameof(StateController)}.");
                }
            }
            catch (Exception e)
            {
                Log.Error($"Could not load {nameof(StateController)} for {state}. Message: {e.Message}");
            }

            // Null is returned on every failure, and only a log message is written, so callers
            // must expect null.
            return stateController;
        }

        /// <summary>
        /// Creates a custom <see cref="CustomStateController"/> for the given state.
        /// </summary>
        /// <param name="gameController">The <see cref="GameController"/>.</param>
        /// <param name="state">The <see cref="State"/> to create a <see cref="CustomStateController"/> for.</param>
        /// <param name="stateType">The <see cref="StateType"/> to create a <see cref="CustomStateController"/> for.</param>
        /// <param name="abilitySource">The <see cref="AbilityController"/> used to create the <see cref="CustomStateController"/>.</param>
        /// <returns>CustomStateController</returns>
        public static CustomStateController CreateCustomInstance(GameController gameController, State state, StateType stateType, AbilityController abilitySource)
        {
            CustomStateController stateController = null;
            // The name ends in StateController, not CustomStateController, so custom classes
            // follow the same naming as ordinary ones.
            string stateClassName = $"{typeof(CustomStateController).Namespace}.{stateType}{nameof(StateController)}";
            try
            {
                Type customStateClass = Type.GetType(stateClassName);
                if (customStateClass != null)
                {
                    // Custom states need a constructor taking (GameController, State,
                    // AbilityController), with no PhaseController.
                    object s = Activator.CreateInstance(customStateClass, gameController, state, abilitySource);
                    if (s != null && s is CustomStateController)
                    {
                        stateController = (CustomStateController)s;
                    }
                }
                else
                {
                    Log.Warning($"No class exists for {stateType}{nameof(StateController)} as a {nameof(CustomStateController)}.");
                }
            }
            catch (Exception e)
            {
                Log.Error($"Could not load {nameof(CustomStateController)} for {stateType}. Message: {e.Message}");
            }

            return stateController;
        }
    }
}
