/*
 * A base score-sheet cell that shows a card's title and sprite, an optional replacement's title
 * and sprite, and a short status string, and forwards clicks to a callback. ConfigureWithCard
 * stores the callback and then calls the virtual UpdateWithCard, which subclasses extend after
 * calling the base version. Sprites come from a SpriteLibrary keyed by the card's Identifier.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public class ScoreSheetCell : MonoBehaviour
    {
        public SpriteLibrary CardImageSpriteLibrary;
        public Image CardImage;
        public Text NameLabel;
        public Text StatusLabel;
        public Text ReplacementNameLabel;
        public Image ReplacementCardImage;

        public Color ReplacedImageColor;

        /// <summary>
        /// Set by ConfigureWithCard; until then Clicked does nothing.
        /// </summary>
        private Action _clickCallback;

        void Start()
        {

        }

        void Update()
        {

        }

        public void Clicked()
        {
            if (_clickCallback != null)
                _clickCallback();
        }

        public void ConfigureWithCard(CardController card, CardController replacedByCard, Action clickCallback)
        {
            _clickCallback = clickCallback;

            UpdateWithCard(card, replacedByCard);
        }

        /// <summary>
        /// If the library is missing or has no entry for the identifier, a warning is logged and
        /// the image's sprite is set to null, so no earlier sprite stays visible.
        /// </summary>
        private void SetCardImage(Image image, string identifier)
        {
            if (CardImageSpriteLibrary != null && CardImageSpriteLibrary.sprites.ContainsKey(identifier))
            {
                image.sprite = CardImageSpriteLibrary.sprites[identifier];
            }
            else
            {
                Debug.LogWarning("Sprite not found for " + identifier, this);
                image.sprite = null;
            }
        }

        public virtual void UpdateWithCard(CardController card, CardController replacedByCard)
        {
            // The name and main image always come from the original card; after this, card becomes
            // the replacement, so the status worked out below describes the replacement.
            NameLabel.text = card.Title;

            SetCardImage(CardImage, card.Card.Identifier);

            if (replacedByCard != null)
                card = replacedByCard;

            // The replacement label and image are optional on a cell, so each is touched only when
            // assigned.
            if (ReplacementNameLabel != null)
            {
                if (replacedByCard != null)
                    ReplacementNameLabel.text = replacedByCard.Title;
                else
                    ReplacementNameLabel.text = null;
            }

            if (ReplacementCardImage != null)
            {
                if (replacedByCard != null)
                {
                    // The original image is tinted with ReplacedImageColor to set it apart from
                    // the replacement's image.
                    CardImage.color = ReplacedImageColor;

                    SetCardImage(ReplacementCardImage, card.Card.Identifier);
                    ReplacementCardImage.gameObject.SetActive(true);
                }
                else
                {
                    ReplacementCardImage.gameObject.SetActive(false);
                }
            }

            string status = null;

            // "At Bat" takes precedence over "On Deck", and neither is shown once the game is
            // over.
            if (!card.GameController.IsGameOver)
            {
                if (card == card.GameController.ActiveBatterCardController)
                {
                    status = "At\nBat";
                }
                else if (card.Card == card.GameController.GetNextBatter())
                {
                    status = "On\nDeck";
                }
            }

            // Ejection overrides any earlier status. A pitcher who is not the active one is marked
            // "relieved" only if it sits at index 0 of PitcherCardControllers; a non-active
            // pitcher at any other index keeps the status found above.
            if (card.Card.IsEjected)
            {
                status = "ejected";
            }
            else if (card.IsPitcher && card != card.GameController.ActivePitcherCardController)
            {
                if(card.GameController.PitcherCardControllers.IndexOf(card as PitcherCardController) == 0)
                {
                    status = "relieved";
                }
            }

            StatusLabel.text = status;
        }
    }
}
