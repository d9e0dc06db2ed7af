/*
 * Shows a grid of cards for the player to choose from, opens a clicked card in FullCardPanel, and
 * passes the chosen card to a caller-supplied callback after closing both panels. ShowCards only
 * adds views, so callers run Clear first to remove the previous grid. The back button and Hide
 * close the panel only when the last ShowCards call allowed hiding.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UI = UnityEngine.UI;
using System;

namespace Handelabra.Bot9.View
{
    public class CardSelectionPanel : MonoBehaviour
    {
        public GridLayoutGroup Grid;
        public Text HeaderLabel;
        public FullCardPanel FullCardPanel;
        public Button HideButton;

        /// <summary>
        /// Grid cell size from the scene, read once in Awake; ShowCards restores it or swaps its
        /// axes.
        /// </summary>
        Vector2 _cellSize;
        bool _allowHiding = true;

        void Awake()
        {
            Debug.Log("Remembering cell size");
            _cellSize = Grid.cellSize;
        }

        void Update()
        {
            if (_allowHiding)
            {
                if (MenuController.ShouldGoBack(this))
                {
                    Debug.Log("Keyboard/hardware back button pressed: " + this.name, this);
                    Hide();
                }
            }
        }

        void OnEnable()
        {
            MenuController.RegisterForBackButton(this);
        }

        void OnDisable()
        {
            MenuController.UnregisterForBackButton(this);
        }

        public void ShowCards(IEnumerable<CardController> cards, CardType cardType, bool allowHiding = true, string chooseButtonText = null, Action<CardController> selectedCardCallback = null)
        {
            Debug.Log("ShowCards: " + cards.Count() + " allow hiding: " + allowHiding);
            _allowHiding = allowHiding;
            HideButton.gameObject.SetActive(allowHiding);
            if (cardType == CardType.Support)
            {
                // Support cards get the width and height swapped, so a 200x300 cell becomes
                // 300x200.
                Grid.cellSize = new Vector2(_cellSize.y, _cellSize.x);
            }
            else
            {
                Grid.cellSize = _cellSize;
            }
            foreach (var card in cards)
            {
                CardView view = CardViewFactory.CreateCardView(card, CardViewFactory.CardViewType.FullCardFront, Grid.transform, true);
                view.name = card.Card.Identifier;
                var button = view.gameObject.AddComponent<Button>();
                // Each view gets its own Button; a click opens the large view, and choosing there
                // hides both panels before the callback receives that card.
                button.onClick.AddListener(() =>
                {
                    Debug.Log("Card clicked: " + view.name, view);
                    FullCardPanel.gameObject.SetActive(true);
                    FullCardPanel.ShowCard(card, false, chooseButtonText, () =>
                    {
                        FullCardPanel.gameObject.SetActive(false);
                        this.gameObject.SetActive(false);

                        if (selectedCardCallback != null)
                        {
                            selectedCardCallback(card);
                        }
                    });
                });
            }

            // Produces text such as "Select a Pitcher" from the enum name.
            HeaderLabel.text = string.Format("Select a {0}", cardType);
        }

        public void Clear()
        {
            while (Grid.transform.childCount > 0)
            {
                var child = Grid.transform.GetChild(0);
                // Destroy only takes effect at the end of the frame, so the child is detached
                // first; otherwise childCount would never drop and this loop would not end.
                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }

        public void Hide()
        {
            if (_allowHiding)
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
