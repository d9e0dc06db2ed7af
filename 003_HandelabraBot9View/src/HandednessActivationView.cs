/*
 * Shows the handedness selector for a HandednessActivation whichever team owns it; the chosen
 * Handedness is given to the activation before proceeding, and Deactivate hides the selector
 * again.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	public class HandednessActivationView : ActivationView {
		public HandednessSelector HandednessSelector;

		public override void Activate(Activation activation)
		{
			HandednessActivation handednessActivation = activation as HandednessActivation;
			HandednessSelector.gameObject.SetActive(true);
			HandednessSelector.ConfigureWithActivation(handednessActivation, delegate(Handedness hand) {
				Debug.Log("HandednessActivationView got callback");
				handednessActivation.GiveInfo(hand);
				ProceedWithActivation(handednessActivation);
			});
		}

		public override bool Deactivate(Activation activation)
		{
			HandednessSelector.gameObject.SetActive(false);
			return true;
		}
	}
}
