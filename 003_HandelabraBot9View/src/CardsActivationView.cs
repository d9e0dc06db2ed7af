/*
 * For a card choice owned by the local team, builds a temporary Game and GameController from the
 * allowed card identifiers just to get CardControllers to display. It then shows them in the
 * selection panel, and on a pick hides the panel, gives the chosen identifier to the activation
 * and proceeds. Activations of a non-local team get no panel here.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using System.Linq;
using TMPro;

namespace Handelabra.Bot9.View
{
	public class CardsActivationView : ActivationView {
		public CardSelectionPanel CardSelectionPanel;

		public override void Activate(Activation activation) {
			if (activation.Team != null && activation.Team.IsLocalPlayer) {
				CardsActivation cardsActivation = activation as CardsActivation;

				IEnumerable<string> allowedCardIds = null;
				string title = null;
				// Only Batter and Pitcher have a list; any other card type leaves allowedCardIds
				// null, so nothing is shown and nothing proceeds from here.
				switch (cardsActivation.CardType) {
				case CardType.Batter:
					allowedCardIds = GameConstants.AvailableBatters;
					title = "Use Pinch Hitter";
					break;
				case CardType.Pitcher:
					allowedCardIds = GameConstants.AvailablePitchers;
					title = "Select Pitcher";
					break;
				}

				if (allowedCardIds != null) {
					// Where is lazy, so the IsIdentifierAllowed filter runs again each time the
					// sequence is enumerated.
					allowedCardIds = allowedCardIds.Where(i => cardsActivation.IsIdentifierAllowed(i));
					Debug.Log("Allowed cards: " + allowedCardIds.ToRecursiveString(", "));
					// Allowed pitchers go in the first argument and allowed batters in the second,
					// and the list for the other type is passed as null.
					Game game = new Game(cardsActivation.CardType == CardType.Pitcher ? allowedCardIds : null, cardsActivation.CardType == CardType.Batter ? allowedCardIds : null, null, PlayerType.Local, PlayerType.Local, false, null);
					GameController gameController = new GameController(game);
					IEnumerable<CardController> cards = gameController.CardControllers.Where(c => c.Card.CardType == cardsActivation.CardType);
					CardSelectionPanel.gameObject.SetActive(true);
					CardSelectionPanel.ShowCards(cards, cardsActivation.CardType, false, title, delegate(CardController cc) {
						Debug.Log("Selected: " + cc.Card.Identifier);
						CardSelectionPanel.gameObject.SetActive(false);
						cardsActivation.GiveInfo(cc.Card.Identifier);
						ProceedWithActivation(cardsActivation);
					});
				}
			}
		}
	}
}
