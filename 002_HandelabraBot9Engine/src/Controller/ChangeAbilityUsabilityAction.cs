/*
 * A game action that carries a target ability controller along with the game controller and source
 * ability stored by the base action.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ChangeAbilityUsabilityAction : GameAction
    {
        #region Properties
        public AbilityController AbilityController { get; private set; }
        #endregion

        #region Constructor
        public ChangeAbilityUsabilityAction(GameController gameController,
                                 AbilityController abilityController,
                                 AbilityController abilitySource = null) : base(gameController, abilitySource)
        {
            this.AbilityController = abilityController;
        }
        #endregion

        public override void DoAction()
        {
        }
    }
}
