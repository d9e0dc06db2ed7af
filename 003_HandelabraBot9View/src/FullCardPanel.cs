/*
 * Shows one card enlarged in a panel and lets the player zoom it or confirm a choice with it.
 * ShowCard builds the card view through CardViewFactory under CardParent and sets up the select,
 * zoom and unzoom buttons. ZoomCard and UnzoomCard swap which of those two buttons is visible and
 * tween the view's scale and local position, and SelectCard runs the stored callback once.
 * RemoveCard destroys the view, and disabling the panel calls it, so the shown card does not
 * outlive the panel being hidden.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
    public class FullCardPanel : MonoBehaviour
    {
        public RectTransform CardParent;
        public Button SelectPlayerButton;
        public TextMeshProUGUI SelectPlayerButtonLabel;
        public Button FlipButton;
        public Button ZoomButton;
        public Button UnzoomButton;

        public float ZoomScaleFactor;
        public Vector2 ZoomTranslate;

        /// <summary>
        /// Set by ShowCard and cleared by RemoveCard; the zoom methods tween this view, so they
        /// expect ShowCard to have run first.
        /// </summary>
        private CardView _fullCardView;
        private Action _selectionCallback;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnDisable()
        {
            RemoveCard();
        }

        public void ShowCard(CardController card, bool showFront, string chooseButtonText = null, Action selectionCallback = null)
        {
            var cardViewType = showFront ? CardViewFactory.CardViewType.FullCardFront : CardViewFactory.CardViewType.FullCardBack;

            _fullCardView = CardViewFactory.CreateCardView(card, cardViewType, CardParent, false);

            // The select button appears only when both a callback and a label are given; a
            // callback without text is still stored and can be fired through SelectCard.
            var showActionButton = false;
            if (selectionCallback != null)
            {
                _selectionCallback = selectionCallback;

                if (chooseButtonText != null)
                {
                    showActionButton = true;
                    SelectPlayerButtonLabel.text = chooseButtonText;
                }
            }

            SelectPlayerButton.gameObject.SetActive(showActionButton);
            // A newly shown card starts unzoomed, with only the zoom button visible.
            ZoomButton.gameObject.SetActive(true);
            UnzoomButton.gameObject.SetActive(false);
        }

        public void RemoveCard()
        {
            if (_fullCardView != null)
            {
                // Detaching first takes the view out of CardParent's hierarchy at once, because
                // Destroy only removes the object at the end of the frame.
                _fullCardView.transform.SetParent(null);
                GameObject.Destroy(_fullCardView.gameObject);
                _fullCardView = null;
            }
        }

        public void FlipCard()
        {
        }

        public void SelectCard()
        {
            if (_selectionCallback != null)
            {
                _selectionCallback();
                // Clearing after the call makes the selection fire at most once per stored
                // callback.
                _selectionCallback = null;
            }
        }

        public void ZoomCard()
        {
            Debug.Log("Zoom!");
            ZoomButton.gameObject.SetActive(false);
            UnzoomButton.gameObject.SetActive(true);
            AnimateZoom(ZoomScaleFactor, ZoomTranslate);
        }

        public void UnzoomCard()
        {
            Debug.Log("Unzoom!");
            ZoomButton.gameObject.SetActive(true);
            UnzoomButton.gameObject.SetActive(false);
            // Scale 1 and the origin undo the zoom; the Vector3 is narrowed to the Vector2
            // parameter.
            AnimateZoom(1, Vector3.zero);
        }

        private void AnimateZoom(float scale, Vector2 translation)
        {
            var duration = GameConstants.CardZoomDuration;
            _fullCardView.transform.DOScale(scale, duration);

            // The 2D offset becomes a local position with z of 0; the scale and move tweens share
            // one duration so they finish together.
            var translate = Vector3.zero;
            translate.x = translation.x;
            translate.y = translation.y;
            _fullCardView.transform.DOLocalMove(translate, duration);
        }
    }
}
