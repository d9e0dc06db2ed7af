/*
 * Shows one button labelled with the ability's title and hands proceedCallback to
 * ShowSingleButton, so no choice reaches the controller. Unlike SimpleAbilityView, this view has
 * no title override.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using UnityEngine.UI;
using System;

namespace Handelabra.Bot9.View
{
    public class ChangeDiceAbilityView : AbilityView
    {
        /// <summary>
        /// These offsets are passed unchanged to ShowSingleButton to place the button.
        /// </summary>
        public float HorizontalOffset = 350;
        public float VerticalOffset = -220;

        public override void Show( AbilityActivation activation, Action proceedCallback )
        {
			Debug.LogFormat("ChangeDiceAbilityView Show: {0}", activation);

            ChangeDiceAbilityController sdac = activation.AbilityController as ChangeDiceAbilityController;
            string buttonLabel = sdac.Ability.Definition.Title;
            ShowSingleButton(buttonLabel, activation, HorizontalOffset, VerticalOffset, proceedCallback);
        }

    }
}
