/*
 * Carries out one use of an ability. It records the use in the journal, then either spends one
 * count or deactivates a trait or influence, runs the ability's effect, and marks the ability as
 * used this pitch.
 */
using Handelabra.Bot9.Engine.Model;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    public class UseAbilityAction : GameAction
	{
        public AbilityController AbilityController { get; private set; }

        public UseAbilityAction(GameController gameController, AbilityController abilityController, bool fromSavedGame)
            : base(gameController, null)
        {
            AbilityController = abilityController;
            FromSavedGame = fromSavedGame;
        }

        private bool FromSavedGame { get; set; }

        public override void DoAction()
        {
            GameController.Game.Journal.RecordUseAbilityEntry(AbilityController.Ability);

            if (!AbilityController.IsTraitOrInfluence)
                GameController.AdjustAbilityCount(AbilityController, -1);
            else
                GameController.DeactivateAbility(AbilityController);

            // When the current state is this ability's own custom state, its custom-state handler
            // runs instead of the plain UseAbility.
            if (AbilityController is CustomStateAbilityController && GameController.CurrentStateController.IsCustomStateOf(AbilityController))
                ((CustomStateAbilityController)AbilityController).UseAbilityDuringCustomState(GameController.CurrentStateController.StateType, FromSavedGame);
            else
                AbilityController.UseAbility();

            AbilityController.Ability.SetUsedThisPitch(true);

            //reset the ability controller in case it's been used more than once in this batter pitch activation
            if (!GameController.CurrentActivations.Any(a => a is AbilityActivation && (a as AbilityActivation).AbilityController == AbilityController))
            {
                AbilityController.Reset();
            }
        }
    }
}
