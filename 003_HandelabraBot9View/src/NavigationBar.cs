/*
 * Drives a screen header made of a title and an optional right button. Start pushes the serialized
 * Title and button settings into the UI widgets, and later calls to the setters keep the
 * serialized fields and the widgets in step.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class NavigationBar : MonoBehaviour
    {
        public Text TitleLabel;
        public Button RightButton;
        public TextMeshProUGUI RightButtonLabel;

        public string Title, RightButtonTitle;
        public bool ShowRightButton;

        public UnityEvent RightButtonClicked;
        
        void Start()
        {
            SetTitle(Title);
            SetRightButtonVisible(ShowRightButton, RightButtonTitle);
        }

        /// <summary>
        /// Passes the click on to the public RightButtonClicked event; the null check covers an
        /// event that was never assigned.
        /// </summary>
        public void RightButtonClicked_Internal()
        {
            if (RightButtonClicked != null)
            {
                RightButtonClicked.Invoke();
            }
        }
        
        /// <summary>
        /// Null or empty text is ignored, so the previous title stays shown.
        /// </summary>
        public void SetTitle(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                Title = text;
                if (TitleLabel != null)
                {
                    TitleLabel.text = Title;
                }
            }
        }

        /// <summary>
        /// The fields are always stored, but the label and visibility are updated only when
        /// RightButton is assigned.
        /// </summary>
        public void SetRightButtonVisible(bool show, string title)
        {
            ShowRightButton = show;
            RightButtonTitle = title;
            if (RightButton != null)
            {
                if (RightButtonLabel != null)
                {
                    RightButtonLabel.text = RightButtonTitle;
                }

                RightButton.gameObject.SetActive(ShowRightButton);
            }
        }
    }
}
