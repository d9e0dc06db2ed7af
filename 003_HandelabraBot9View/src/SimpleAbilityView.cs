/*
 * Base for abilities needing one button. The label is ButtonTitle when set, otherwise the
 * ability's title, and the button is placed at the two offsets.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using UnityEngine.UI;
using System;

namespace Handelabra.Bot9.View
{
	public class SimpleAbilityView : AbilityView
	{
        public string ButtonTitle;
        public float HorizontalOffset = 350;
        public float VerticalOffset = -220;

        public override void Show( AbilityActivation activation, Action proceedCallback )
		{
			Debug.LogFormat("SimpleAbilityView Show: {0}", activation);

            string buttonLabel = activation.AbilityController.Ability.Definition.Title;
            // A null or empty ButtonTitle falls back to the title. For example, ButtonTitle
            // "Swing" replaces any title.
            if (!string.IsNullOrEmpty(ButtonTitle))
            {
                buttonLabel = ButtonTitle;
            }
            ShowSingleButton(buttonLabel, activation, HorizontalOffset, VerticalOffset, proceedCallback); 
        }
	}
}
