/*
 * Game action that raises the ball count through Game.IncreaseBalls, with an optional ability
 * recorded as its source.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class IncreaseBallsAction : GameAction
    {
        public IncreaseBallsAction(GameController gameController, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
        }

        public override void DoAction()
        {
            this.GameController.Game.IncreaseBalls();
        }
    }
}
