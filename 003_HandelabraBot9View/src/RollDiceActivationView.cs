using System;
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	/// <summary>
	/// Rolls dice for an activation once earlier dice have cleared from the dice box.
	/// </summary>
	public class RollDiceActivationView : ActivationView {
		public DiceBox DiceBox;
		public HintPanel HintPanel;
		public RunRollsPanel RunRollsPanel;
		public DiceUIPanel DiceUIPanel;

		public override void Activate(Activation activation)
		{
			Debug.LogFormat("RollDiceActivationView Activate: {0}", activation);
			RollDiceActivation rollDiceActivation = activation as RollDiceActivation;

			switch (rollDiceActivation.RollDiceReason) {
			case RollDiceReason.SwingRoll:
			case RollDiceReason.CrushRoll:
				// Contact and crush rolls start from an empty dice box.
				DiceBox.CleanupAllDice();
				break;
			case RollDiceReason.RunRoll:
				RunRollsPanel.gameObject.SetActive(true);
				RunRollsPanel.ConfigureForBasePathVariant(rollDiceActivation);
				GameViewController.ToggleUIForRunRolls(false);
				break;
			}

			// Showing is delayed by a coroutine because earlier dice may still be on screen.
			StartCoroutine(ShowDiceWhenReady(rollDiceActivation));
		}

		/// <summary>
		/// Relies on the names of reroll reasons beginning with "Reroll"; renaming one changes the
		/// waiting rule.
		/// </summary>
		bool IsReroll(RollDiceActivation rda) {
			return rda.RollDiceReason.ToString().StartsWith("Reroll");
		}

		IEnumerator ShowDiceWhenReady(RollDiceActivation rda) {
			Debug.Log("ShowDiceWhenReady start: " + rda);
			bool wait = true;
			// Waits frame by frame until no dice are active, viewed dice remain only for rerolls,
			// and no other roll is in progress. The check follows the frame's wait, so the box is
			// still free when this roll takes it.
			while (wait) {
				yield return null;
				if (DiceBox.ActiveDice.Count > 0) {
					wait = true;
				}
				else if (DiceBox.ViewingDice.Count > 0 && !IsReroll(rda)) {
					wait = true;
				}
				else {
					wait = DiceBox.RollDiceActivationInProgress;
				}
			}
			Debug.Log("ShowDiceWhenReady finished waiting: " + rda);
			HintPanel.gameObject.SetActive(true);
			HintPanel.ShowHintForActivation(rda, false);
			DiceBox.gameObject.SetActive(true);
			// Set before configuring so other roll activations hold back until this one finishes.
			DiceBox.RollDiceActivationInProgress = true;

			if (rda.RollDiceReason == RollDiceReason.SwingRoll) {
				EffectsHelper.PlayEffect("Contact - Loop");
			}

			yield return StartCoroutine(DiceBox.ConfigureWithActivation(rda, delegate {
				#region ActivateCallback
				if (rda.Team.IsLocalPlayer) {
					// reset tutorial highlights
					foreach (IDie die in rda.Dice) {
						DiceUIPanel.HighlightDie(DiceBox, die.DieType, false);
					}
				}
				ProceedWithActivation(rda);
				#endregion
			}));

			if (rda.Team.IsLocalPlayer) {
				foreach (IDie die in rda.Dice) {
					DiceUIPanel.HighlightDie(DiceBox, die.DieType, true);
				}
			}

			// Auto-roll waits a tenth of a second, then rolls only for run rolls or when this is
			// the sole current activation.
			if (PlayerPrefsX.GetBool("AutomaticRolling", false)) {
				yield return new WaitForSeconds(0.1f);
				// check if there are no additional activations we're waiting on
				IEnumerable<Activation> pendingActivations = rda.GameController.CurrentActivations;
				if (rda.RollDiceReason == RollDiceReason.RunRoll || (pendingActivations.Contains(rda) && pendingActivations.Count() == 1))
				{
					Debug.Log("Going ahead with automatic rolling");
					HintPanel.ShowHintForActivation(rda);
					DiceBox.PerformAutoRoll();
				}
				else {
					Debug.Log("There is another activation, not doing automatic rolling.");
				}
			}
		}

		public override bool Deactivate(Activation activation)
		{
			Debug.LogFormat("RollDiceActivationView Deactivate: {0}", activation);
			RollDiceActivation rollDiceActivation = activation as RollDiceActivation;

			// Go back to non-tutorial highlight
			foreach (IDie die in rollDiceActivation.Dice) {
				DiceUIPanel.HighlightDie(DiceBox, die.DieType, false);
			}

			// If we finish the activations but we still have dice on screen, clean it up
			if (!DiceBox.RollingInProgress && DiceBox.ActiveDice.Count > 0) {
				Debug.Log("Cleaning up leftover active dice");
				DiceBox.RollDiceActivationInProgress = false;
				StartCoroutine(DiceBox.PositionDiceForReference(DiceBox.ActiveDice, false));
			}

			return true;
		}
	}
}
