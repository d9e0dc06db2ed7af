/*
 * On click, loads the scene named in LevelName additively as a modal through MenuController.
 * ViewControllerName picks the root object to configure; when it is left empty, MenuController
 * looks for LevelName followed by "ViewController". No arguments are passed, so
 * ConfigureWithParameters receives an empty array.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    [RequireComponent(typeof(Button))]
    public class PresentModalViewControllerOnClick : MonoBehaviour
    {
        public string LevelName;
        public string ViewControllerName;

        void Awake()
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(Push);
            }
        }

        private void Push()
        {
            if (!string.IsNullOrEmpty(LevelName))
            {
                MenuController.PresentModalViewController(LevelName, ViewControllerName);
            }
            else
            {
                Debug.LogWarning("LevelName not set on PresentModalViewControllerOnClick", this);
            }
        }
    }
}
