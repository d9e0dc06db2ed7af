/*
 * On click, pops MenuController's pushed scene stack back to the scene named in LevelName and
 * reloads it. An empty LevelName only logs a warning, and MenuController refuses a name that is
 * not on its stack.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    [RequireComponent(typeof(Button))]
    public class PopToViewControllerOnClick : MonoBehaviour
    {
        public string LevelName;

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
            if (!string.IsNullOrEmpty(LevelName))
            {
                MenuController.PopToViewController(LevelName);
            }
            else
            {
                Debug.LogWarning("LevelName not set on PopToViewControllerOnClick", this);
            }
        }
    }
}
