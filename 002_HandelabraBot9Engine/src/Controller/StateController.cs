using Handelabra.Bot9.Engine.Model;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// The <see cref="StateController"/> is basically a full implementation of a <see cref="State"/>.
    /// It holds all the game logic combined together to ensure this State works.
    /// </summary>
    public abstract class StateController
    {
        /// <summary>
        /// Is called when this <see cref="State"/> should run its game logic.
        /// </summary>
        /// <param name="fromSavedGame">True if the state is being run on a loaded game.</param>
        public abstract void RunState(bool fromSavedGame);

        /// <summary>
        /// Gets the <see cref="StateType"/> of the state that follows this one.
        /// </summary>
        /// <returns>The next <see cref="StateType"/>, or null if there is none.</returns>
        public abstract StateType? GetNextState();

        /// <summary>
        /// The <see cref="GameController"/> this <see cref="StateController"/> belongs to.
        /// </summary>
        public GameController GameController { get; private set; }
        /// <summary>
        /// The <see cref="AbilityController"/> that created this <see cref="StateController"/>. Will be null for non-custom <see cref="StateController"/>s.
        /// </summary>
        public AbilityController AbilitySource { get; protected set; }
        /// <summary>
        /// The <see cref="State"/> representing this <see cref="StateController"/> in StateMachine.
        /// </summary>
        public State State { get; protected set; }
        /// <summary>
        /// The <see cref="PhaseController"/> this <see cref="StateController"/> belongs to.
        /// </summary>
        public PhaseController PhaseController { get; protected set; }
        /// <summary>
        /// True if new Abilities should be able to activate on this State. By default, it is True.
        /// Many abilities may want to disable this.
        /// </summary>
        public bool AllowNewActivations { get; set; }

        /// <summary>
        /// The <see cref="Game"/> Shorthand.
        /// </summary>
        protected Game Game => GameController.Game;

        /// <summary>
        /// The <see cref="StateType"/> of <see cref="State"/>.
        /// </summary>
        public StateType StateType => State.StateType;

        /// <summary>
        /// The <see cref="PitchTokens"/> of the <see cref="PitchingTeam"/>.
        /// </summary>
        protected PitchTokens PitcherPitchTokens => Game.PitchingTeam.PitchTokens;

        /// <summary>
        /// The <see cref="PitchTokens"/> of the <see cref="BattingTeam"/>.
        /// </summary>
        protected PitchTokens BatterPitchTokens => Game.BattingTeam.PitchTokens;

        /// <summary>
        /// The <see cref="BatterCardController"/> of the <see cref="ActiveBatter"/>
        /// </summary>
        protected BatterCardController ActiveBatterCardController => GameController.ActiveBatterCardController;
        /// <summary>
        /// The <see cref="PitcherCardController"/> of the <see cref="ActivePitcher"/>
        /// </summary>
        protected PitcherCardController ActivePitcherCardController => GameController.ActivePitcherCardController;
        /// <summary>
        /// The <see cref="BatterCard"/> of the current at bat.
        /// </summary>
        protected BatterCard ActiveBatter => Game.ActiveBatter;
        /// <summary>
        /// The <see cref="PitcherCard"/> of the the current pitching team.
        /// </summary>
        protected PitcherCard ActivePitcher => Game.ActivePitcher;
        /// <summary>
        /// The <see cref="Team"/> that is pitching.
        /// </summary>
        protected Team PitchingTeam => Game.PitchingTeam;
        /// <summary>
        /// The <see cref="Team"/> that is batting.
        /// </summary>
        protected Team BattingTeam => Game.BattingTeam;

        /// <summary>
        /// Initializes a new <see cref="StateController"/> for the given <see cref="State"/>.
        /// </summary>
        /// <param name="gameController">The GameController this StateController belongs to.</param>
        /// <param name="phaseController">The PhaseController this StateController belongs to.</param>
        /// <param name="state">The State that should be controlled.</param>
        /// <param name="abilitySource">The AbilityController that created this. Set to null if not created by one.</param>
        public StateController(GameController gameController, PhaseController phaseController, State state, AbilityController abilitySource = null)
        {
            // AllowNewActivations starts as true, and BaseLeaveState sets it back to true each
            // time the state is left.
            GameController = gameController;
            PhaseController = phaseController;

            State = state;
            AbilitySource = abilitySource;
            AllowNewActivations = true;
        }

        /// <summary>
        /// Is called when this <see cref="State"/> is entered by a <see cref="StateChangeAction"/>.
        /// Can by overriden in subclasses to implement setup.
        /// </summary>
        public virtual void EnterState() { }
        /// <summary>
        /// Is called before LeaveState after this <see cref="StateController"/> has been left through a <see cref="StateChangeAction"/>.
        /// It handles the cleanup that is common regardless of the current state.
        /// LeaveState is a virtual method, and may be overriden and NOT call the base method.
        /// </summary>
        public void BaseLeaveState()
        {
            // This runs whether or not a LeaveState override calls base, so the flag is always
            // reset when a state is left.
            AllowNewActivations = true;
        }
        /// <summary>
        /// Is called when this <see cref="State"/> is left through a <see cref="StateChangeAction"/>.
        /// Can by overriden in subclasses to implement cleanup.
        /// </summary>
        /// <param name="nextState">The <see cref="StateController"/> being changed to.</param>
        public virtual void LeaveState(StateController nextState)
        {
            // An override that does not call base skips this blanket deactivation.
            GameController.DeactivateAll(null);
        }

        /// <summary>
        /// The string representation of the <see cref="StateController"/>.
        /// </summary>
        /// <returns>String representing the <see cref="StateController"/>.</returns>
        public override string ToString()
        {
            return $"[{nameof(StateController)}: State={State}]";
        }

        /// <summary>
        /// Sets an int property on the <see cref="State"/>.
        /// </summary>
        /// <param name="key">Key of the property.</param>
        /// <param name="value">Value of the property.</param>
        protected void SetProperty(string key, int value)
        {
            State.SetProperty(key, value);
        }

        /// <summary>
        /// Sets a bool property on the <see cref="State"/>.
        /// </summary>
        /// <param name="key">Key of the property.</param>
        /// <param name="value">Value of the property.</param>
        protected void SetProperty(string key, bool value)
        {
            State.SetProperty(key, value);
        }

        /// <summary>
        /// Sets a StateType property on the <see cref="State"/>.
        /// </summary>
        /// <param name="key">Key of the property.</param>
        /// <param name="value">Value of the property.</param>
        protected void SetProperty(string key, StateType value)
        {
            State.SetProperty(key, value);
        }

        /// <summary>
        /// Sets a PitchResult property on the <see cref="State"/>.
        /// </summary>
        /// <param name="key">Key of the property.</param>
        /// <param name="value">Value of the property.</param>
        protected void SetProperty(string key, PitchResult value)
        {
            State.SetProperty(key, value);
        }

        /// <summary>
        /// Gets an int property value on the <see cref="State"/>.
        /// </summary>
        /// <param name="key">The key of the property to lookup.</param>
        /// <returns>The value of the property. If there is no value set for that key, will return null.</returns>
        protected int? GetPropertyInt(string key)
        {
            return State.GetPropertyInt(key);
        }

        /// <summary>
        /// Gets a bool property value on the <see cref="State"/>.
        /// </summary>
        /// <param name="key">The key of the property to lookup.</param>
        /// <param name="defaultValueIfNull">The value to return if the property has not been set for the given key.</param>
        /// <returns>The value of the property. If there is no value set for that key, will return the default value defined in the method.</returns>
        protected bool GetPropertyBool(string key, bool defaultValueIfNull)
        {
            // An unset key gives the caller's default, not false.
            bool? result = State.GetPropertyBool(key);
            if (result != null)
            {
                return result.Value;
            }
            return defaultValueIfNull;
        }

        /// <summary>
        /// Gets a PitchResult property value on the <see cref="State"/>.
        /// </summary>
        /// <param name="key">The key of the property to lookup.</param>
        /// <returns>The value of the property. If there is no value set for that key, will return null.</returns>
        protected PitchResult? GetPropertyPitchResult(string key)
        {
            return State.GetPropertyPitchResult(key);
        }

        /// <summary>
        /// Clears a property value on the <see cref="State"/>.
        /// </summary>
        /// <param name="key">The key of the property to clear.</param>
        protected void ClearProperty(string key)
        {
            State.ClearProperty(key);
        }

        /// <summary>
        /// Gets a StateType property value on the <see cref="State"/>.
        /// </summary>
        /// <param name="key">The key of the property to lookup.</param>
        /// <returns>The value of the property. If there is no value set for that key, will return null.</returns>
        protected StateType? GetPropertyStateType(string key)
        {
            return State.GetPropertyStateType(key);
        }

        /// <summary>
        /// Does nothing. Exists to make it easier to tell when there are states that are skipped.
        /// </summary>
        protected void DoNothing()
        {

        }

        /// <summary>
        /// Asks the GameController to deactivate all abilities for the given player.
        /// </summary>
        /// <param name="player">The player whose activated abilities are deactivated.</param>
        public void DeactivateAllAbilities(PlayerCardController player)
        {
            // Only abilities that are currently activated are deactivated. The player's
            // AbilityControllers must not be null.
            foreach (var ability in player.AbilityControllers.SelectMany(ac=>ac.Value).Where(a=>a.IsActivated))
            {
                GameController.DeactivateAbility(ability);
            }
        }

        /// <summary>
        /// Is used to determine whether this StateController is being created by the given AbilityController.
        /// This should be overriden in StateController subclasses that handle CustomStateControllers.
        /// This is used to determine when infinite loops have occured.
        /// </summary>
        /// <param name="abilitySource">The AbilityController to determine if this StateController was created from.</param>
        /// <returns>True if this StateController was created by that AbilityController.</returns>
        public virtual bool IsCustomStateOf(AbilityController abilitySource)
        {
            return false;
        }

        /// <summary>
        /// Resets all dice in the game to the start of roll swing or pitch.
        /// </summary>
        public void ResetAllDice()
        {
            // Both kinds of dice are reset; the pitch reset comes before the swing reset.
            GameController.ResetPitchDice();
            GameController.ResetSwingDie();
        }
    }
}
