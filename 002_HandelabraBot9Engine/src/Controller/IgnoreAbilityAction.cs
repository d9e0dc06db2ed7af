/*
 * A game action that marks the target controller's ability as ignored; UnignoreAbilityAction
 * clears the same flag, and the causing ability is handed to the base action.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class IgnoreAbilityAction : GameAction
    {
        public AbilityController AbilityToIgnore { get; private set; }

        public IgnoreAbilityAction(GameController gameController, AbilityController abilityToIgnore, AbilityController abilitySource) :
            base(gameController, abilitySource)
        {
            AbilityToIgnore = abilityToIgnore;
        }

        public override void DoAction()
        {
            AbilityToIgnore.Ability.SetIgnored(true);
        }
    }
}
