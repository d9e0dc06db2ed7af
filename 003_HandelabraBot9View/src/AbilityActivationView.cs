/*
 * Drives the on-screen part of an ability activation. Each entry point casts the activation to
 * AbilityActivation, asks AbilityViewFactory for the matching AbilityView and forwards the call to
 * it. Activate shows that view and waits for its callback before continuing through the base
 * class. UpdateDisplay refreshes the view and Deactivate hides it.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.View;

namespace Handelabra.Bot9.View
{
	public class AbilityActivationView : ActivationView
	{
		//EXTERN
		public AbilityViewFactory AbilityViewFactory;
		//EXTERN

		public override void Activate(Activation activation)
		{
			// Callers must pass an AbilityActivation, because the next line reads through the cast
			// result.
			AbilityActivation abilityActivation = activation as AbilityActivation;

			Debug.LogFormat("AbilityActivationView Activate: {0} title: {1} ability: {2}", abilityActivation, abilityActivation.AbilityController.Definition.Title, abilityActivation.AbilityController);

			Handelabra.Bot9.Engine.Model.AbilityType abilityType = abilityActivation.AbilityController.AbilityType;

            // The view is not stored. UpdateDisplay and Deactivate repeat this same lookup for the
            // activation.
            AbilityView abilityView = AbilityViewFactory.GetViewForAbility(abilityActivation, GameViewController);

            if (abilityView != null)
            {
                // The activation only moves on when the view invokes this callback. If no view is
                // found, nothing calls ProceedWithActivation here.
                abilityView.Show( abilityActivation, () => {
					Debug.LogFormat("AbilityActivationView got a callback, proceeding with activation: {0}", activation);
                    ProceedWithActivation(activation);
                });
            }
		}

		public override void UpdateDisplay(Activation activation)
		{
			AbilityActivation abilityActivation = activation as AbilityActivation;

			AbilityView abilityView = AbilityViewFactory.GetViewForAbility(abilityActivation, GameViewController);

            if (abilityView != null)
            {
                abilityView.UpdateDisplay( abilityActivation );
            }
        }
		
		public override bool Deactivate(Activation activation)
		{
			Debug.LogFormat("AbilityActivationView Deactivate: {0}", activation);

			AbilityActivation abilityActivation = activation as AbilityActivation;
			
			AbilityView abilityView = AbilityViewFactory.GetViewForAbility(abilityActivation, GameViewController);

			if (abilityView != null)
			{
				abilityView.Hide(abilityActivation);
			}
			else
			{
				Debug.LogWarningFormat("Could not find view for activation: {0}",  activation);
			}

		   // Returns true even when no view was found; that case only logs a warning.
		   return true;
		}
	}
}
