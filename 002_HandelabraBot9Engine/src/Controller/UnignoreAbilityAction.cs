/*
 * A game action that clears the ignored flag on the target controller's ability, reversing
 * IgnoreAbilityAction, with the causing ability handed to the base action.
 */
namespace Handelabra.Bot9.Engine.Controller
{
    public class UnignoreAbilityAction : GameAction
    {
        public AbilityController AbilityToUnignore { get; private set; }

        public UnignoreAbilityAction(GameController gameController, AbilityController abilityToUnignore, AbilityController abilitySource) :
            base(gameController, abilitySource)
        {
            AbilityToUnignore = abilityToUnignore;
        }

        public override void DoAction()
        {
            AbilityToUnignore.Ability.SetIgnored(false);
        }
    }
}
