/*
 * An activation that asks for one card of a given type, limited by an identifier predicate.
 * GiveInfo records the choice, and DoActivation ends the activation and hands it to the response
 * callback.
 */
using System;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class CardsActivation : Activation
    {
        #region Constructor
        /// <summary>
        /// The base activation is created with true, and the response and predicate are stored for
        /// later use by GiveInfo and DoActivation.
        /// </summary>
        public CardsActivation(GameController gameController, Team team, CardType cardType, Func<string, bool> allowableIdentifiers, Action<CardsActivation> response, AbilityController abilitySource) : base(gameController, team, true, abilitySource)
        {
            this.CardType = cardType;
            this.AllowableIdentifiers = allowableIdentifiers;
            this.Response = response;
        }
        #endregion

        public ICard SelectedCard { get; private set; }
        public string SelectedCardIdentifier { get; private set; }
        public Action<CardsActivation> Response { get; private set; }
        public CardType CardType { get; private set; }
        public Func<string, bool> AllowableIdentifiers { get; private set; }

        /// <summary>
        /// The card is created before the identifier is checked. If the identifier is rejected, the
        /// first allowed identifier in canonical batter, then pitcher, then support order whose
        /// created card is non-null replaces it. If none qualifies, SelectedCard ends up null while
        /// SelectedCardIdentifier keeps the rejected value.
        /// </summary>
        public void GiveInfo(string selectedCardIdentifier)
        {
            ICard selectedCard = CardFactory.CreateCard(this.CardType, selectedCardIdentifier);

            if (!this.IsIdentifierAllowed(selectedCardIdentifier))
            {
                Log.Error("CardsActivation invalid selectedCardIdentifier provided for GiveInfo(): " + selectedCardIdentifier);
                selectedCard = null;
                foreach (string identifier in Constants.CanonicalBatterIdentifiers.Concat(Constants.CanonicalPitcherIdentifiers.Concat(Constants.CanonicalSupportIdentifiers)))
                {
                    if (this.IsIdentifierAllowed(identifier))
                    {
                        selectedCard = CardFactory.CreateCard(this.CardType, identifier);
                        if (selectedCard != null)
                        {
                            selectedCardIdentifier = identifier;
                            break;
                        }
                    }
                }
            }

            this.SelectedCardIdentifier = selectedCardIdentifier;
            this.SelectedCard = selectedCard;
        }

        public bool IsIdentifierAllowed(string identifier)
        {
            // A null predicate rejects every identifier.
            return this.AllowableIdentifiers != null && this.AllowableIdentifiers(identifier);
        }

        public override void DoActivation()
        {
            // The activation is deactivated before the response runs. The response runs only after
            // GiveInfo has set an identifier, even if SelectedCard is null.
            this.GameController.Deactivate(this);
            if (this.SelectedCardIdentifier != null && this.Response != null)
            {
                this.Response(this);
            }
        }

    }
}
