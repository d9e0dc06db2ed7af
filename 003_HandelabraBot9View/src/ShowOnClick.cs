/*
 * Makes a clicked object reveal another object by activating it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class ShowOnClick : MonoBehaviour
    {
        public Transform objectToShow;

        private void Awake()
        {
            Button button = GetComponent<Button>();
            // A Button is added and wired to ShowObject only when none is present; an existing
            // Button keeps its own listeners and transition.
            if (button == null)
            {
                button = gameObject.AddComponent<Button>();
                button.onClick.AddListener(ShowObject);
                button.transition = Selectable.Transition.None;
            }
        }

        public void ShowObject()
        {
            if (objectToShow != null)
            {
                objectToShow.gameObject.SetActive(true);
            }
        }
    }
}
