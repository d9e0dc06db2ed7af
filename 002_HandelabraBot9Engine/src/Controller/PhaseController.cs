/*
 * Holds one state controller per state of a phase. The controllers are built once in the
 * constructor and keep the order of the phase's states. StateManager searches these controllers
 * when it looks up states.
 */
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;

namespace Handelabra.Bot9.Engine.Controller
{
    public class PhaseController
    {
        private List<StateController> _stateControllers;

        public GameController GameController { get; private set; }
        public Model.Phase Phase { get; private set; }
        public IEnumerable<StateController> StateControllers => _stateControllers;

        public PhaseController(GameController gameController, Model.Phase phase)
        {
            GameController = gameController;
            Phase = phase;

            CreateStateControllers();
        }

        private void CreateStateControllers()
        {
            _stateControllers = new List<StateController>();
            foreach (var state in Phase.States)
            {
                // The factory returns null when no class matches the state type or creation
                // throws, and that null is added as is, so the list can hold null entries.
                _stateControllers.Add(StateControllerFactory.CreateInstance(GameController, this, state));
            }   
        }
    }
}
