/*
 * Wraps a Button and its label for an ability action: Configure sets the template-expanded text
 * and adds a click listener, and the style methods swap the button and label between the red and
 * white colour pairs.
 */
using UnityEngine;
using System;
using TMPro;
using Handelabra.Bot9.Engine.Controller;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
    public class AbilityButton : MonoBehaviour
    {
        public Button Button;
        public TextMeshProUGUI Label;
        public Image MultipleUsesBadgeImage;
        public TextMeshProUGUI MultipleUsesBadgeLabel;
        /// <summary>
        /// Default use count, which the multiple-uses badge in AdjustDieButton reads.
        /// </summary>
        public int NumberOfUses = 1;

        public void Configure(string text, Action callback)
        {
            Label.text = TextHelper.ReplaceTemplates(text);
            // Each call adds another listener and keeps earlier ones, so configuring twice makes
            // one click run both callbacks.
            Button.onClick.AddListener(callback.Invoke);
        }

        public void UseWhiteStyle()
        {
            Button.enabled = false;
            Button.SetDynamicColors(GameConstants.WhiteColor, null, 0.5f);
            Label.color = GameConstants.RedColor;
            Button.enabled = true;
        }

        public void UseRedStyle()
        {
            Button.enabled = false;
            Button.SetDynamicColors(GameConstants.RedColor, null, 0.5f);
            Label.color = GameConstants.WhiteColor;
            Button.enabled = true;
        }
    }
}
