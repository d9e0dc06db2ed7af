/*
 * Shows one button whose label names the value the controller's die would show after a flip, and
 * UpdateDisplay keeps that label current. GetButtonText handles pitch dice and numerical dice. For
 * any other die, or when no flipped value exists, nothing follows "Flip to" in the label.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using UnityEngine.UI;
using System;

namespace Handelabra.Bot9.View
{
	public class FlipDieAbilityView : AbilityView
	{
        public float HorizontalOffset = 350;
        public float VerticalOffset = -220;

		public override void Show( AbilityActivation activation, Action proceedCallback )
		{
			FlipDieAbilityController fdac = activation.AbilityController as FlipDieAbilityController;
            Debug.LogFormat("FlipDieAbilityView Show: {0}", fdac);
            string buttonLabel = GetButtonText(fdac);
            ShowSingleButton(buttonLabel, activation, HorizontalOffset, VerticalOffset, proceedCallback);
		}

		public override void UpdateDisplay( AbilityActivation activation )
		{
			FlipDieAbilityController fdac = activation.AbilityController as FlipDieAbilityController;
            // Every button kept in _buttons gets the same recomputed label, because the text
            // depends only on the controller.
            foreach (AbilityButton data in _buttons)
            {
                string buttonText = GetButtonText(fdac);
                data.Label.text = buttonText;
            }
        }

        /// <summary>
        /// Builds the label from the flipped value. A pitch die flipping to Strike gives "Flip to
        /// S", and a numerical die flipping to 4 gives "Flip to 4".
        /// </summary>
        private string GetButtonText(FlipDieAbilityController fdac)
        {
            string resultString = string.Empty;
            // The three PitchType values map to single letters. Any other value leaves the string
            // empty.
            if (fdac.Die.IsPitchDie)
            {
                PitchType? flippedValue = fdac.PitchDie.GetFlippedValue();
                if (flippedValue.HasValue)
                {
                    switch (flippedValue.Value)
                    {
                        case PitchType.Ball:
                            resultString = "B";
                            break;
                        case PitchType.Corner:
                            resultString = "C";
                            break;
                        case PitchType.Strike:
                            resultString = "S";
                            break;
                    }
                }
                else
                {
                    resultString = string.Empty;
                }
            }
            else if (fdac.Die.IsNumerical)
            {
                // Numerical dice are read as Die<int?> to get the flipped number.
                Die<int?> numericalDie = fdac.Die as Die<int?>;
                int? flippedValue = numericalDie.GetFlippedValue();
                if (flippedValue.HasValue)
                {
                    resultString = flippedValue.ToString();
                }
                else
                {
                    resultString = string.Empty;
                }
            }
            Debug.LogFormat("Flip will go from {0} to {1}", fdac.Die.CurrentValueString, resultString);

            // The prefix stays even when resultString is empty, giving "Flip to ".
            string buttonLabel = String.Format("Flip to {0}", resultString);
            return buttonLabel;
        }
	}
}
