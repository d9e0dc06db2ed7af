/*
 * Shows an error title and detail in a panel, and on dismissal either just hides it or leaves
 * multiplayer, depending on whether the error was marked fatal.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class MultiplayerErrorPanel : MonoBehaviour
    {
        public Text TitleLabel;
        public Text DetailLabel;

        private bool _fatal;

        public void ShowError(string title, string message, bool fatal = true)
        {
            _fatal = fatal;
            TitleLabel.text = title;
            DetailLabel.text = message;
            gameObject.SetActive(true);
        }

        public void DismissClicked()
        {
            // Fatal errors disconnect and return to the root menu; a nonfatal one only hides the
            // panel and leaves the match running.
            if (_fatal)
            {
                MultiplayerManager.DisconnectAndDestroy();
                MenuController.PopToRootViewController();
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
