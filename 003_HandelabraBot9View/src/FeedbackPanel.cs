/*
 * Collects a feedback report (subject, details, bug or feature, and a Trello name when that field
 * is shown) and files it through FeedbackSender. Send checks the fields in order and stops at the
 * first problem, showing a red status and focusing that field. Otherwise it locks the send button
 * and runs ActuallySend. ActuallySend can capture a screenshot with chosen canvas groups hidden,
 * then waits for the sender. On success it enables the card link and Close; on error it shows the
 * error and re-enables sending. The Trello name is kept in PlayerPrefsX between openings.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Boomlagoon.JSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
    public class FeedbackPanel : MonoBehaviour
    {
        public InputField SubjectInputField;
        public InputField BodyInputField;
        public InputField TrelloNameInputField;
        public Toggle BugCheckbox;
        public Toggle FeatureCheckbox;
        public Text StatusLabel;
        public Button SendButton;
        public Text SendButtonLabel;
        public Text TitleLabel;
        public Button ViewCardButton;
        public Button CloseButton;

        public bool ShouldCaptureScreenshot;
        public CanvasGroup[] CanvasGroupsToHideForScreenshot;

        /// <summary>
        /// Null when no screenshot was taken; the sender attaches a file only for a non-empty path.
        /// </summary>
        [NonSerialized]
        private string _screenshotPath;
        [NonSerialized]
        private string _cardURL;
        
        /// <summary>
        /// Runs on each showing. View Card and Close stay disabled until a send succeeds.
        /// </summary>
        private void OnEnable()
        {
            if(PlayerPrefsX.HasKey("TrelloUserName"))
            {
                TrelloNameInputField.text = PlayerPrefsX.GetString("TrelloUserName");
            }
            SetStatus(null);
            ViewCardButton.interactable = false;
            CloseButton.interactable = false;
        }

        private void Update()
        {
            
        }

        private void SetStatus(string text, bool error = false)
        {
            StatusLabel.text = text;
            // SetStatus(null) empties the label and sets it back to black.
            StatusLabel.color = (error ? Color.red : Color.black);
        }
        
        public void Send()
        {
            SetStatus(null);
            ViewCardButton.interactable = false;
            CloseButton.interactable = false;

            // The name field's visibility decides whether a name is needed; when it is hidden the
            // name is neither checked nor sent.
            bool needsTrelloName = TrelloNameInputField.gameObject.activeSelf;
            if(needsTrelloName)
            {
                // Trims the name and removes every "@", then saves it before validation, so "
                // @someone " is stored as "someone".
                TrelloNameInputField.text = TrelloNameInputField.text.Trim().Replace("@", string.Empty);
                PlayerPrefsX.SetString("TrelloUserName", TrelloNameInputField.text);
            }
            
            // Checks run in the order name, subject, details, and only the first failure is
            // reported.
            if(needsTrelloName && string.IsNullOrEmpty(TrelloNameInputField.text.Trim()))
            {
                SetStatus("Trello name is required.", true);
                TrelloNameInputField.Select();
                return;
            }

            if(string.IsNullOrEmpty(SubjectInputField.text.Trim()))
            {
                SetStatus("Subject is required.", true);
                SubjectInputField.Select();
                return;
            }

            if(string.IsNullOrEmpty(BodyInputField.text.Trim()))
            {
                SetStatus("Details are required.", true);
                BodyInputField.Select();
                return;
            }

            // The reserved name is refused and cleared. The comparison is case-insensitive, and
            // the override entry below is sent as that name.
            if(needsTrelloName && TrelloNameInputField.text.ToLower() == "sampledev")
            {
                SetStatus("Nice try. You are not SampleDev. Enter your own Trello name!", true);
                TrelloNameInputField.text = string.Empty;
                TrelloNameInputField.Select();
                return;
            }
            else if(needsTrelloName && TrelloNameInputField.text.ToLower() == "sampledev_override_placeholder")
            {
                TrelloNameInputField.text = "sampledev";
            }

            // The button stays disabled after a success, and is re-enabled only when ActuallySend
            // ends with an error.
            SetStatus("Sending...");
            SendButtonLabel.text = "Sending...";
            SendButton.interactable = false;
            StartCoroutine(ActuallySend());
        }
        
        private IEnumerator ActuallySend()
        {
            // Cleared first so that an earlier screenshot is not sent again when capture is off.
            _screenshotPath = null;
            if(ShouldCaptureScreenshot)
            {
                // The groups are made transparent rather than deactivated, since this panel may be on one
                // of them and a deactivated object stops its coroutines.
                foreach(CanvasGroup group in CanvasGroupsToHideForScreenshot)
                {
                    group.alpha = 0f;
                }
                // Waits for the end of the frame so the frame without the hidden groups has finished
                // rendering before it is captured.
                yield return new WaitForEndOfFrame();
                // On a device the capture goes under Application.persistentDataPath by its file name.
                string fileName = GameConstants.FeedbackFilenamePrefix + "Screenshot.png";
                ScreenCapture.CaptureScreenshot(fileName);
                _screenshotPath = Path.Combine(Application.persistentDataPath, fileName);
                // The capture happens at the end of a frame, so the groups stay hidden for one
                // more frame before being shown again.
                yield return new WaitForEndOfFrame();
                foreach(CanvasGroup group in CanvasGroupsToHideForScreenshot)
                {
                    group.alpha = 1f;
                }
            }

            FeedbackSender sender = new FeedbackSender();
            string trelloName = (TrelloNameInputField.gameObject.activeSelf ? TrelloNameInputField.text : null);
            yield return StartCoroutine(sender.Send(trelloName, SubjectInputField.text, BodyInputField.text, BugCheckbox.isOn, _screenshotPath));

            // FeedbackSender sets Card only when every request succeeded, so a null Error means
            // Card is present.
            if(sender.Error == null)
            {
                _cardURL = sender.Card.url;
                SetStatus("Sent! Thank you for your feedback.");
                ViewCardButton.interactable = true;
                CloseButton.interactable = true;
            }
            else
            {
                SetStatus(sender.Error, true);
                SendButton.interactable = true;
                SendButtonLabel.text = "Send";
            }
        }

        public void ViewCard()
        {
            // Opens the card from the last successful send; the button is disabled until there is
            // one.
            Application.OpenURL(_cardURL);
        }
    }
}
