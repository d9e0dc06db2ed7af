using UnityEngine;

namespace Handelabra.Bot9.View
{
    /// <summary>
    /// A panel in front of the game: while it is enabled the game waits, and with HideDice set the
    /// dice leave the foreground.
    /// </summary>
    public class ForegroundElement : MonoBehaviour
    {
        public GameViewController GameViewController;
        public bool HideDice;

        void OnEnable()
        {
            GameViewController.AddVisibleForegroundElement(this);
        }

        void OnDisable()
        {
            GameViewController.RemoveVisibleForegroundElement(this);
        }
    }
}
