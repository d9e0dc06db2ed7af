/*
 * Sends an analytics event each time the required Button is clicked, first logging it as a first
 * interaction when FirstInteraction is set; an empty EventName sends nothing and logs a warning.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class LogAnalyticsOnClick : MonoBehaviour
    {
        public string EventName;
        public bool PrependSceneName;
        public bool Important;
        public bool FirstInteraction;

        private void Awake()
        {
            // RequireComponent guarantees a Button here, so the listener is attached once, in
            // Awake.
            Button b = GetComponent<Button>();
            b.onClick.AddListener(Click);
        }

        void Click()
        {
            if (!string.IsNullOrEmpty(EventName))
            {
                if (FirstInteraction)
                {
                    AnalyticsHelper.LogFirstInteraction(EventName);
                }

                AnalyticsHelper.LogEvent(EventName, PrependSceneName, Important);
            }
            else
            {
                Debug.LogWarning("LogAnalyticsOnClick has empty event name", this);
            }
        }

    }
}
