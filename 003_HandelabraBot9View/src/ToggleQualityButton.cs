/*
 * Steps through Unity's quality levels on each click and shows the current level's name after
 * Prefix.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class ToggleQualityButton : MonoBehaviour
    {
        public Text ToggleQualityButtonLabel;
        public string Prefix;

        // Use this for initialization
        void Start()
        {
            UpdateQualityButton();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void ToggleQualityClicked()
        {
            int qualityLevel = QualitySettings.GetQualityLevel();
            qualityLevel++;
            // Wraps past the last level: with six levels, level 5 becomes 6, which equals
            // names.Length, so it goes back to 0.
            if ((qualityLevel) >= QualitySettings.names.Length)
            {
                qualityLevel = 0;
            }
            // Passing true applies expensive changes such as anti-aliasing immediately.
            QualitySettings.SetQualityLevel(qualityLevel, true);
            UpdateQualityButton();
        }

        void UpdateQualityButton()
        {
            if (ToggleQualityButtonLabel != null)
            {
                string modeString = QualitySettings.names[QualitySettings.GetQualityLevel()];
                ToggleQualityButtonLabel.text = Prefix + modeString;
            }
        }
    }
}
