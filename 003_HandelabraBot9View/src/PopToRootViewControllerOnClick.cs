/*
 * Makes the attached Button return to the bottom of MenuController's pushed scene stack when
 * clicked, reloading that scene; the listener is added in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    [RequireComponent(typeof(Button))]
    public class PopToRootViewControllerOnClick : MonoBehaviour
    {
        void Awake()
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(Pop);
            }
        }

        private void Pop()
        {
            MenuController.PopToRootViewController();
        }
    }
}
