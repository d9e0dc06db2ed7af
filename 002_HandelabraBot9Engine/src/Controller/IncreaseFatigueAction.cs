/*
 * Game action that adds location and direction fatigue to whoever is the active pitcher when the
 * action runs.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class IncreaseFatigueAction : GameAction
    {
        public int LocationAmount { get; private set; }
        public int DirectionAmount { get; private set; }

        public IncreaseFatigueAction(GameController gameController, int locationAmount, int directionAmount, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            LocationAmount = locationAmount;
            DirectionAmount = directionAmount;
        }

        public override void DoAction()
        {
            // Only positive amounts are applied, so 0 or a negative value leaves that kind of
            // fatigue unchanged. Example: (2, -1) adds 2 location fatigue and nothing else.
            if (LocationAmount > 0)
                GameController.Game.ActivePitcher.IncreaseLocationFatigue(LocationAmount);
            if (DirectionAmount > 0)
                GameController.Game.ActivePitcher.IncreaseDirectionFatigue(DirectionAmount);
        }
    }
}
