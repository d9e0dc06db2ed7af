/*
 * Represents one step within a phase, optionally created by an ability, and carries a key-value
 * store of typed properties. Each State creates its own ModelPropertyManager in the constructor,
 * so properties set on one state never show up on another. Every Set, Get and Clear method here
 * simply forwards to that manager.
 */
namespace Handelabra.Bot9.Engine.Model
{
    using System;

	[Serializable]
	public class State
	{
        #region Fields

        ModelPropertyManager _propertyManager;

        #endregion

		#region Constructors

		public State(Phase phase, StateType type, Ability abilitySource)
		{
			Phase = phase;
			StateType = type;
            AbilitySource = abilitySource;

            _propertyManager = new ModelPropertyManager();

        }

        /// <summary>
        /// Phase and StateType are public fields that any caller can reassign, unlike
        /// AbilitySource, which is fixed at construction.
        /// </summary>
        public Phase Phase;

        public StateType StateType;
        
        public Ability AbilitySource { get; private set; }

        #endregion

		#region Properties

        public void SetProperty(string key, int? value)
        {
            // Integers use the separate SetPropertyInt method, while the other value types go
            // through overloads of SetProperty.
            _propertyManager.SetPropertyInt(key, value);
        }

        public void SetProperty(string key, bool value)
        {
            _propertyManager.SetProperty(key, value);
        }

        public void SetProperty(string key, StateType value)
        {
            _propertyManager.SetProperty(key, value);
        }

        public void SetProperty(string key, PitchResult value)
        {
            _propertyManager.SetProperty(key, value);
        }

        public void ClearProperty(string key)
        {
            _propertyManager.ClearProperty(key);
        }

        public int? GetPropertyInt(string key)
        {
            return _propertyManager.GetPropertyInt(key);
        }

        public bool? GetPropertyBool(string key)
        {
            return _propertyManager.GetPropertyBool(key);
        }

        public PitchResult? GetPropertyPitchResult(string key)
        {
            return _propertyManager.GetPropertyPitchResult(key);
        }

        public StateType? GetPropertyStateType(string key)
        {
            return _propertyManager.GetPropertyStateType(key);
        }

        public override string ToString()
        {
            return string.Format("[State: StateType={0}]", StateType);
        }

        #endregion
    }
}
