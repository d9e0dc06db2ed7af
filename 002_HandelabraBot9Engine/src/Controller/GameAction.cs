using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// A GameAction is an opportunity for a Card or Ability to do something not done by the core game.
    /// It usually requires players/cards to interact with it.
    /// </summary>
    public abstract class GameAction
    {
        /// <summary>
        /// The <see cref="GameController"/> controlling this <see cref="GameAction"/>.
        /// This will generally be set as readonly and not directly edited in <see cref="DoAction"/>.
        /// </summary>
        public GameController GameController { get; private set; }
        /// <summary>
        /// The <see cref="AbilityController"/> that created this <see cref="GameAction"/>.
        /// This will generally be set as readonly and not directly edited in <see cref="DoAction"/>.
        /// </summary>
        public AbilityController AbilitySource { get; private set; }

        /// <summary>
        /// Initializes a new <see cref="GameAction"/>.
        /// </summary>
        /// <param name="gameController">The <see cref="GameController"/>.</param>
        /// <param name="abilitySource">The <see cref="AbilityController"/> that is creating this <see cref="GameAction"/>.</param>
        public GameAction (GameController gameController, AbilityController abilitySource)
        {
            // Both values are set once here and cannot be changed from outside the class.
            GameController = gameController;
            AbilitySource = abilitySource;
        }

        /// <summary>
        /// DoAction is the body of the action, and is called by <see cref="GameController"/>.
        /// All <see cref="GameAction"/>s must be entered through the <see cref="GameController"/>
        /// and never manually.
        /// </summary>
        public abstract void DoAction();

        /// <summary>
        /// Can be overriden in subclasses to determine if this action is redundant and can be skipped.
        /// This is a good place to determine if a new <see cref="StateController"/> is the same as the current one
        /// for example
        /// </summary>
        /// <returns>True if this <see cref="GameAction"/> can be skipped and not executed.</returns>
        public virtual bool IsRedundant()
        {
            // False by default, so every action runs unless a subclass says otherwise.
            return false;
        }

        /// <summary>
        /// Gets the string representation of this <see cref="GameAction"/>.
        /// </summary>
        /// <returns>String representing this <see cref="GameAction"/>.</returns>
        public override string ToString()
        {
            // AbilitySource prints as empty when it is null.
            return $"[{GetType().Name}: AbilitySource: {AbilitySource}]";
        }
    }
}
