/*
 * Listens to the Toggle driven by the required OptionsCheckbox. Only while the main menu is the
 * top view, it restarts the menu music with vocals when unchecked and instrumental when checked.
 */
using Handelabra.Bot9.Engine.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    [RequireComponent(typeof(OptionsCheckbox))]
    public class ToggleInstrumentalMusic : MonoBehaviour
    {
        void OnEnable()
        {
            Toggle toggle = GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(Toggled);
        }

        void OnDisable()
        {
            GetComponent<Toggle>().onValueChanged.RemoveListener(Toggled);
        }

        public void Toggled(bool value)
        {
            if (MenuController.TopViewController == "MainMenu")
            {
                // if checked, instrumental music is played
                bool useVocals = !value;
                Debug.Log("ToggleInstrumentalMusic, useVocals = " + useVocals);
                MusicHelper.EnsureMainMenuMusicIsPlaying(useVocals);
            }
        }
    }
}
