/*
 * Keeps a slider in step with a float saved under PlayerPrefsKey: the stored value, or
 * DefaultValue, is loaded on every enable, and each change is written and saved at once.
 */
using Handelabra.Bot9.Engine.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    [RequireComponent(typeof(Slider))]
    public class OptionsSlider : MonoBehaviour
    {
        public string PlayerPrefsKey;
        public float DefaultValue;
        public Slider Slider;
        public bool UpdateVolume = false;

        void OnEnable()
        {
            // Set the saved value before adding the listener. Each enable adds the listener and
            // each disable removes it.
            this.Slider.value = PlayerPrefsX.GetFloat(this.PlayerPrefsKey, this.DefaultValue);
            this.Slider.onValueChanged.AddListener(OnSliderChange);
        }

        void OnDisable()
        {
            this.Slider.onValueChanged.RemoveListener(OnSliderChange);
        }

        public void OnSliderChange(float value)
        {
            PlayerPrefsX.SetFloat(this.PlayerPrefsKey, value);
            PlayerPrefsX.Save();

            // One flag refreshes both music and effects volume, whichever setting this slider
            // stores.
            if (this.UpdateVolume)
            {
                AudioHelper.UpdateMusicVolumeFromPrefs();
                AudioHelper.UpdateEffectsVolumeFromPrefs();
            }
        }
    }
}
