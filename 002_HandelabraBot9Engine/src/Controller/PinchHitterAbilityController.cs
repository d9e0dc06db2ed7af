/*
 * A once-per-game ability that lets the batting team swap the next batter for a canonical batter
 * card not yet in play. BeforeAction sends the game into the pinch hitter choice state. The card
 * activation then offers eligible cards, and the response adds the chosen card, benches the
 * replaced batter and journals the swap.
 */
using System;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class PinchHitterAbilityController : CustomStateAbilityController
    {
        public PinchHitterAbilityController(GameController gameController,
                                                        Ability ability,
                                                        int definitionIndex) : base(gameController,
                                                                                     ability,
                                                                                     definitionIndex,
                                                                                     true,
                                                                                     StateType.ChoosePinchHitter)
        {
        }

        public override bool CanBeActivatedNow(StateController currentStateController)
        {
            // The once-per-game limit is checked before the custom-state rules of the base class.
            return !this.HasBeenUsedThisGame() && base.CanBeActivatedNow(currentStateController);
        }

        public override void BeforeAction(GameAction action)
        {
            if (!this.HasBeenUsedThisGame())
            {
                // While the ability is still unused, the transition into the batter switch is
                // redirected to the pinch hitter choice state first.
                base.ChangeNextStateIfInWaitingForCustomState(action, StateType.BatterSwitch, StateType.ChoosePinchHitter, false);
            }
        }

        public override void UseAbilityDuringCustomState(bool fromSavedGame)
        {
            // An identifier qualifies only if it is a canonical batter and no existing card
            // controller's card already has that identifier.
            Func<string, bool> allowableIdentifiers = (identifier) =>
            {
                bool notOnCardList = !this.GameController.CardControllers.Any(cc => cc.Card.Identifier == identifier);
                bool isCanonical = Constants.CanonicalBatterIdentifiers.Contains(identifier);
                return notOnCardList && isCanonical;
            };

            // show dialog to allow player to choose a batter card not yet in the game.
            this.GameController.ActivateCards(this.Team, CardType.Batter, allowableIdentifiers, this.SetPinchHitterResponse, this);
        }

        private void SetPinchHitterResponse(CardsActivation activation)
        {
            if (activation.SelectedCard != null)
            {
                // The next batter is captured before the new card is added, so the batter being
                // replaced is the one benched and journaled. Nothing happens when no card was
                // selected.
                var replacedBatter = this.GameController.GetNextBatter();
                this.GameController.AddCardToGame(this.Team, activation.SelectedCard, this);
                this.GameController.BenchCard(this.GameController.FindCardController(replacedBatter), this);
                this.GameController.Game.Journal.RecordReplaceBatterJournalEntry(replacedBatter, (BatterCard)activation.SelectedCard);
            }
        }
    }
}
