/*
 * Game action that resets the game's pitch count through Game.ResetPitchCount and takes no other
 * input.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ResetPitchCountAction : GameAction
    {
        public ResetPitchCountAction(GameController gameController, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
        }

        public override void DoAction()
        {
            GameController.Game.ResetPitchCount();
        }
    }
}
