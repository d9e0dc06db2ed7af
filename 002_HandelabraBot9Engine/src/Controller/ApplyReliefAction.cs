/*
 * Game action that removes fatigue from the active pitcher's card, applying the direction relief
 * and then the location relief given at construction.
 */
using Handelabra.Bot9.Engine.Model;


namespace Handelabra.Bot9.Engine.Controller
{
    public class ApplyReliefAction : GameAction
    {
        public int DirectionRelief { get; private set; }
        public int LocationRelief { get; private set; }

        public ApplyReliefAction(GameController gameController, int locationRelief, int directionRelief, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            LocationRelief = locationRelief;
            DirectionRelief = directionRelief;
        }

        public override void DoAction()
        {
            // The pitcher is looked up when the action runs, not when it is built, so the relief
            // goes to whoever is active at that moment.
            GameController.ActivePitcherCardController.PitcherCard.ApplyDirectionRelief(DirectionRelief);
            GameController.ActivePitcherCardController.PitcherCard.ApplyLocationRelief(LocationRelief);
        }
    }
}
