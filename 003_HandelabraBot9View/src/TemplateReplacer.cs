/*
 * On Awake, replaces placeholders in the attached TextMeshPro label once, tinting inserted sprites
 * with SymbolColor; text set later is not processed.
 */
using TMPro;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    [RequireComponent(typeof(TextMeshProUGUI))]
    public class TemplateReplacer : MonoBehaviour
    {
        public Color SymbolColor = new Color(0.4862745f, 0.14509805f, 0.16078432f); // #7C2529

        private void Awake()
        {
            TextMeshProUGUI label = GetComponent<TextMeshProUGUI>();
            label.text = TextHelper.ReplaceTemplates(label.text, HexColor.RGBToHex(SymbolColor));
        }
    }
}
