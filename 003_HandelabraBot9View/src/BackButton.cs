/*
 * Connects a UI Button, and also a hardware or keyboard back press, to MenuController's back
 * navigation. While enabled, the component sits on MenuController's back-button stack. Each frame
 * it asks whether it is the top entry, so only the most recently enabled BackButton responds to a
 * press.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
	[RequireComponent(typeof(Button))]
	public class BackButton : MonoBehaviour
	{
        public bool ShowOnAndroid = false;

        private void Start()
		{
            Button button = GetComponent<Button>();
            if (button != null)
			{
				button.onClick.AddListener(GoBack);
			}
		}

        /// <summary>
        /// Enable and disable must happen in reverse order, because MenuController only removes the
        /// top entry of its back-button stack.
        /// </summary>
        private void OnEnable()
        {
            MenuController.RegisterForBackButton(this);
        }

        private void OnDisable()
        {
            MenuController.UnregisterForBackButton(this);
        }

		private void Update()
		{
            if (MenuController.ShouldGoBack(this))
            {
                Debug.Log("Keyboard/hardware back button pressed: " + name, this);
			    GoBack();
            }
		}

        public void GoBack()
        {
            MenuController.GoBack();
        }

	}
}
