/*
 * Base class for abilities that run inside a custom game state of their own. Subclasses pass in
 * the state type and implement the state-specific use. Activation checks and dispatch are both
 * keyed to that state.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public abstract class CustomStateAbilityController : AbilityController
    {
        #region Properties
        protected StateType CustomState { get; set; }
        /// <summary>
        /// True when there is no current state controller, or when the current one is not this
        /// ability's custom state.
        /// </summary>
        public override bool IsWatchingForCustomState
        {
            get
            {
                return (this.GameController.CurrentStateController == null || !this.GameController.CurrentStateController.IsCustomStateOf(this));
            }
        }
        #endregion

        #region Constructor
        public CustomStateAbilityController(GameController gameController,
                                            Ability ability,
                                            int definitionIndex,
                                            bool isOptionalWhenInEffect,
                                            StateType customState) : base(gameController,
                                                                          ability,
                                                                          definitionIndex,
                                                                          isOptionalWhenInEffect)
        {
            this.CustomState = customState;
        }
        #endregion

        /// <summary>
        /// A non-trait ability outside its custom state falls back to the base rules. A trait is
        /// activatable only while its custom state is current, as is any ability already inside
        /// that state. For example, a trait checked during another state returns false.
        /// </summary>
        public override bool CanBeActivatedNow(StateController currentStateController)
        {
            bool isCustomState = this.IsCurrentState(this.CustomState);

            if (!this.IsTrait && !isCustomState)
            {
                return base.CanBeActivatedNow(currentStateController);
            }
            else
            {
                return isCustomState;
            }
        }

        public abstract void UseAbilityDuringCustomState(bool fromSavedGame);

        /// <summary>
        /// Dispatches only when the given state is this ability's custom state; any other state
        /// type is ignored.
        /// </summary>
        public void UseAbilityDuringCustomState(StateType stateType, bool fromSavedGame)
        {
            if (stateType == this.CustomState)
            {
                this.UseAbilityDuringCustomState(fromSavedGame);
            }
        }
    }
}
