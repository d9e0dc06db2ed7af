/*
 * On click, pushes the scene named in LevelName onto MenuController's stack and loads it in place
 * of the current scenes. An empty LevelName only logs a warning and does nothing else.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    [RequireComponent(typeof(Button))]
    public class PushViewControllerOnClick: MonoBehaviour
    {
        public string LevelName;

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
                MenuController.PushViewController(LevelName);
            }
            else
            {
                Debug.LogWarning("LevelName not set on PushViewControllerOnClick", this);
            }
        }
    }
}
