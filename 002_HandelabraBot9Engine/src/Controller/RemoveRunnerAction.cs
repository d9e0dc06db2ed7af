/*
 * A game action that holds one batter card and, when performed, asks the game to remove that card
 * as a runner. The ability source is optional.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class RemoveRunnerAction : GameAction
    {
        public BatterCard Runner { get; private set; }

        public RemoveRunnerAction(GameController gameController,
                                  BatterCard runner,
                                  AbilityController abilitySource = null) : base(gameController, abilitySource)
        {
            Runner = runner;
        }

        public override void DoAction()
        {
            GameController.Game.RemoveRunner(Runner);
        }
    }
}
