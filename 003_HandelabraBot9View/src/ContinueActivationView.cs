/*
 * Shows one skip/continue button for a ContinueActivation, clickable only by the local player,
 * labelled with what continuing means in the current engine state. A click removes its listener
 * before proceeding, so a second click cannot proceed twice. UpdateDisplay refreshes the label,
 * and Deactivate clears the listeners and hides the button.
 */
using UnityEngine;
using UnityEngine.Events;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	public class ContinueActivationView : ActivationView {
		public AbilityButton SkipButton;

		public override void Activate(Activation activation) {
			SkipButton.gameObject.SetActive(true);
			SkipButton.Button.interactable = activation.Team.IsLocalPlayer;
			UpdateButtonLabel(activation as ContinueActivation);
			// A listener is added on each Activate; Deactivate's RemoveAllListeners keeps repeated
			// activations from stacking handlers.
			SkipButton.Button.onClick.AddListener(delegate {
				Debug.Log("Continue button clicked");
				SkipButton.Button.onClick.RemoveAllListeners();
				ProceedWithActivation(activation);
			});
		}

		public override void UpdateDisplay(Activation activation)
		{
			UpdateButtonLabel(activation as ContinueActivation);
		}

		void UpdateButtonLabel(ContinueActivation activation) {
			string label = null;
			GameController gameController = activation.GameController;
			switch (gameController.StateManager.CurrentStateController.StateType) {
			case StateType.ModifySwingRoll:
				PitchResult? pitchResult = gameController.DeterminePitchResult();
				if (pitchResult != null) {
					switch (pitchResult.Value) {
					case PitchResult.Ball:
						label = "Ball";
						// With 3 balls already counted the label becomes "Ball 4"; likewise 2
						// strikes gives "Strike 3" below.
						if (gameController.Game.Balls == 3) {
							label += " 4";
						}
						break;
					case PitchResult.Strike:
						label = "Strike";
						if (gameController.Game.Strikes == 2) {
							label += " 3";
						}
						break;
					case PitchResult.Contact:
						label = "Contact!";
						break;
					case PitchResult.Foul:
						label = "Foul";
						break;
					case PitchResult.Crush:
						label = "Crush!";
						break;
					case PitchResult.HitByPitch:
						label = "Hit By Pitch";
						break;
					}
				}
				break;
			case StateType.ConsiderRunningAgain:
				label = "Stay on Base";
				break;
			case StateType.UnopposedRunRoll:
				label = "Stay at First";
				break;
			}
			// A TakePitch ability source overrides whatever label the state chose; unlisted states
			// leave the label null.
			if (activation.AbilitySource is TakePitchAbilityController) {
				SkipButton.Label.text = "Swing Normally";
			}
			else {
				SkipButton.Label.text = label;
			}
		}

		public override bool Deactivate(Activation activation)
		{
			SkipButton.Button.onClick.RemoveAllListeners();
			SkipButton.gameObject.SetActive(false);
			return true;
		}
	}
}
