/*
 * Game action that carries the game's ending result. Running it changes nothing, so only the
 * stored EndingResult matters to code that reads the action.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class GameOverAction : GameAction
	{
        public EndingResult EndingResult { get; private set; }

        public GameOverAction(GameController gameController, EndingResult endingResult, AbilityController abilitySource = null) : base(gameController, abilitySource)
        {
            EndingResult = endingResult;
        }

        public override void DoAction()
        {
        }
    }
}
