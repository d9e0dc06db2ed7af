/*
 * Groups an ordered list of states under one phase type. The constructor creates one State per
 * given state type, in argument order, each pointing back to this phase with no ability source.
 */
namespace Handelabra.Bot9.Engine.Model
{
    using System;
    using System.Collections.Generic;

	[Serializable]
	public class Phase
	{
		#region Fields (1)

		private List<State> _states;

		#endregion

		#region Constructors (1)

		public Phase(PhaseType type, params StateType[] stateTypes)
		{
            _states = new List<State>();
			PhaseType = type;

            foreach(StateType stateType in stateTypes) {
                State state = new State(this, stateType, null);
                _states.Add(state);
            }
		}
		#endregion

		#region Methods (1)

		// Properties (2) 

		public PhaseType PhaseType { get; private set; }

		/// <summary>
		/// Nothing in this class adds states after construction; if no state types are passed, the
		/// sequence is empty.
		/// </summary>
		public IEnumerable<State> States
		{
			get { return _states; }
		}

        public override string ToString()
        {
            return string.Format("[Phase: PhaseType={0}, States=[{1}]]", PhaseType, States.ToCommaList());
        }

		#endregion
	}
}
