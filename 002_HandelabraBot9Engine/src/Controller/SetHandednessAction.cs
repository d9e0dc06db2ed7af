/*
 * An action that sets a player card's active handedness.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class SetHandednessAction : GameAction
    {
        /// <summary>
        /// The controller is kept rather than the card, and the card is read from it when the
        /// action runs.
        /// </summary>
        public PlayerCardController PlayerCardController { get; private set; }
        public Handedness Handedness { get; private set; }

        public SetHandednessAction(
            GameController gameController,
            PlayerCardController player,
            Handedness handedness,
            AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            PlayerCardController = player;
            Handedness = handedness;
        }

        /// <summary>
        /// Reports the action as redundant when the card already has that handedness, so setting it
        /// again is recognised as changing nothing.
        /// </summary>
        public override bool IsRedundant()
        {
            return PlayerCardController.PlayerCard.ActiveHandedness == Handedness;
        }

        public override void DoAction()
        {
            PlayerCardController.PlayerCard.SetHandedness(Handedness);
        }
    }
}
