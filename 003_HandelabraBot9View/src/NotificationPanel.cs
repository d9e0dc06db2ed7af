/*
 * Shows a title and description in a panel that hides itself after a set time or when the player
 * taps continue, then calls an optional handler. ShowNotification activates the panel and starts
 * AnimateNotification. ContinueClicked ends a tap-to-continue wait by clearing _shouldBeVisible,
 * which the coroutine checks each frame.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class NotificationPanel : MonoBehaviour
    {
        public TextMeshProUGUI TitleLabel;
        public TextMeshProUGUI DescriptionLabel;
        public Button ContinueButton;

        /// <summary>
        /// Set by ShowNotification and cleared by ContinueClicked or when the coroutine finishes;
        /// only the tap-to-continue wait reads it.
        /// </summary>
        private bool _shouldBeVisible;

        public void ShowNotification(
            string title,
            string description,
            float? duration = null,
            bool tapToContinue = false,
            Action completionHandler = null)
        {
            // The object is activated before StartCoroutine, because Unity cannot start a
            // coroutine on an inactive object.
            gameObject.SetActive(true);
            _shouldBeVisible = true;
            // Each call replaces any earlier notification, so an older coroutine cannot hide the
            // panel or run its handler.
            StopAllCoroutines();
            StartCoroutine(AnimateNotification(title, description, duration, tapToContinue, completionHandler));
        }

        private IEnumerator AnimateNotification(
            string title,
            string description,
            float? duration = null,
            bool tapToContinue = false,
            Action completionHandler = null)
        {
            TitleLabel.text = title;
            DescriptionLabel.text = description;

            if (tapToContinue)
            {
                ContinueButton.gameObject.SetActive(true);
                while (_shouldBeVisible)
                {
                    yield return null;
                }
            }
            else
            {
                // A null duration falls back to GameConstants.NotificationDuration;
                // ContinueClicked does not shorten this timed wait.
                var actualDuration = duration ?? GameConstants.NotificationDuration;
                yield return new WaitForSeconds(actualDuration);
            }

            gameObject.SetActive(false);
            _shouldBeVisible = false;

            if (completionHandler != null)
            {
                // The handler runs after the panel is deactivated, so it can show a new
                // notification that stays on screen.
                completionHandler();
            }
        }

        public void ContinueClicked()
        {
            _shouldBeVisible = false;
        }
    }
}
