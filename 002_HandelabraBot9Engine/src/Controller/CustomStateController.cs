/*
 * Base class for states that an ability drives. It either rebuilds from a saved State, finding the
 * phase controller by phase type, or creates a new State in the current phase that is tied to the
 * source ability. Running the state works through that source ability, and IsCustomStateOf matches
 * only that same ability instance.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public abstract class CustomStateController : StateController
    {
        public CustomStateController(GameController gameController, State state, StateType stateType, AbilityController abilitySource) : base(gameController, null, null, abilitySource)
        {
            if (state == null)
            {
                PhaseController = GameController.CurrentPhaseController;
                State = new State(PhaseController.Phase, stateType, abilitySource.Ability);
            }
            else
            {
                PhaseController = GameController.FindPhaseController(state.Phase.PhaseType);
                State = state;
            }
        }

        public override void RunState(bool fromSavedGame)
        {
            // An ability that stays optional while in effect is offered for activation along with
            // a continue choice. A custom-state ability controller runs its own state logic
            // instead, and any other source does nothing here.
            if (AbilitySource.IsOptionalWhileInEffect)
            {
                GameController.ActivateAbility(AbilitySource, fromSavedGame, AbilitySource);
                GameController.ActivateContinueIfApplicable(AbilitySource.Team, AbilitySource);
            }
            else if(AbilitySource is CustomStateAbilityController)
            {
                ((CustomStateAbilityController)AbilitySource).UseAbilityDuringCustomState(StateType, fromSavedGame);
            }           
        }

        public override bool IsCustomStateOf(AbilityController abilitySource)
        {
            if (AbilitySource == abilitySource) 
                return true;
            else           
                return false;
        }
    }
}
