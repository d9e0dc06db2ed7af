using Handelabra.Bot9.Engine.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    /// <summary>
    /// Mirrors a toggle into PlayerPrefs. Optionally it also sends the value to a room property
    /// (host only) and logs an analytics event.
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class OptionsCheckbox : MonoBehaviour
    {
        public string PlayerPrefsKey;
        public bool DefaultValue;
        public Toggle Toggle;
        public bool LogAnalyticsEvent = false;
        public string MultiplayerRoomKey;

        void OnEnable()
        {
            // Set the saved value before adding the listener so that loading it does not count as
            // a change. Each enable adds the listener and each disable removes it.
            this.Toggle.isOn = PlayerPrefsX.GetBool(this.PlayerPrefsKey, this.DefaultValue);
            this.Toggle.onValueChanged.AddListener(OnCheckboxChange);
        }

        void OnDisable()
        {
            this.Toggle.onValueChanged.RemoveListener(OnCheckboxChange);
        }

        public void OnCheckboxChange(bool value)
        {
            PlayerPrefsX.SetBool(this.PlayerPrefsKey, value);
            PlayerPrefsX.Save();

            if (!string.IsNullOrEmpty(this.MultiplayerRoomKey))
            {
                // Only the room master writes room options; other players keep the value locally.
                if (MultiplayerManager.IsInRoom && MultiplayerManager.IsRoomMaster)
                {
                    MultiplayerManager.SetRoomProperty(this.MultiplayerRoomKey, value);
                }
            }

            if (LogAnalyticsEvent)
            {
                AnalyticsHelper.LogBooleanEvent("Options Toggle " + this.PlayerPrefsKey, value, true);
            }
        }
    }
}
