/*
 * At Start, writes Prefix plus the game's version string into whichever of a Unity UI Text or a
 * TextMeshPro label is attached, or into both when both are present.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Handelabra.Bot9.View
{
    public class VersionLabel : MonoBehaviour
    {
        public string Prefix;

        // Use this for initialization
        void Start()
        {
            Text label = GetComponent<Text>();
            if (label != null)
            {
                label.text = Prefix + GameConstants.VersionString;
            }

            TextMeshProUGUI tmpLabel = GetComponent<TextMeshProUGUI>();
            if (tmpLabel != null)
            {
                tmpLabel.text = Prefix + GameConstants.VersionString;
            }
        }
    }
}
