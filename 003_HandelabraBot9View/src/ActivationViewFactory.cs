using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	/// <summary>
	/// Picks the view for an activation from components on this same GameObject, so each handled
	/// view type must be attached here.
	/// </summary>
	public class ActivationViewFactory : MonoBehaviour {
		public ActivationView GetViewForActivation(Activation activation, GameViewController viewController) {
			ActivationView activationView = null;
			// Order matters only if one activation type derives from another; the first matching
			// test wins.
			if (activation is AbilityActivation) {
				activationView = gameObject.GetComponent<AbilityActivationView>();
			}
			else if (activation is CardsActivation) {
				activationView = gameObject.GetComponent<CardsActivationView>();
			}
			else if (activation is ContinueActivation) {
				activationView = gameObject.GetComponent<ContinueActivationView>();
			}
			else if (activation is HandednessActivation) {
				activationView = gameObject.GetComponent<HandednessActivationView>();
			}
			else if (activation is PitcherFatigueActivation) {
				activationView = gameObject.GetComponent<PitcherFatigueActivationView>();
			}
			else if (activation is PitcherReliefActivation) {
				activationView = gameObject.GetComponent<PitcherReliefActivationView>();
			}
			else if (activation is PitchTokensActivation) {
				activationView = gameObject.GetComponent<PitchTokensActivationView>();
			}
			else if (activation is RollDiceActivation) {
				activationView = gameObject.GetComponent<RollDiceActivationView>();
			}
			else if (activation is RunRollsActivation) {
				activationView = gameObject.GetComponent<RunRollsActivationView>();
			}

			// Returns null and logs an error when the activation type is unhandled or the
			// component is missing.
			if (activationView != null) {
				activationView.GameViewController = viewController;
			}
			else {
				Debug.LogErrorFormat("No ActivationView found for {0}", activation);
			}

			return activationView;
		}

		/// <summary>
		/// Decides whether nextActivation may be shown while the listed activations and game
		/// actions are still being processed.
		/// </summary>
		public bool CanActivateSimultaneously(
			Activation nextActivation,
			IEnumerable<Activation> processingActivations,
			IEnumerable<GameAction> processingGameActions,
			DiceBox mainDiceBox) {
			
			// if anything's state changing, wait
			if (processingGameActions.Any(a => a is StateChangeAction)) {
				return false;
			}

			// don't want to show more than one RollDice at a time
			if (nextActivation is RollDiceActivation) {
				if (processingActivations.Any(a => a is RollDiceActivation)) {
					return false;
				}
			}

			// A dice box still busy with a roll, or a roll action in flight, blocks a new roll
			// even when no roll activation is listed.
			if (nextActivation is RollDiceActivation) {
				if (mainDiceBox.RollDiceActivationInProgress || processingGameActions.Any(a => a is RollDiceAction)) {
					return false;
				}
			}
			
			// always do other people's
			if (nextActivation.Team != null && !(nextActivation.Team.IsLocalPlayer)) {
				return true;
			}
			// always do our stuff if other people don't need to wait
			if (processingActivations.All(a => a.Team != null && !(a.Team.IsLocalPlayer))) {
				return true;
			}
			
			// if you're interrupting something else, LET'S GO
			if (nextActivation is AbilityActivation) {
				// A local ability may interrupt only continues, reliefs, rolls and other
				// abilities.
				return processingActivations.All(a => a is AbilityActivation || a is ContinueActivation || a is PitcherReliefActivation || a is RollDiceActivation);
			}
			if (nextActivation is RollDiceActivation) {
				return processingActivations.All(a => a is AbilityActivation || a is ContinueActivation);
			}
			// if you're an emergency pitching change, you can also do that, why not
			if (nextActivation is PitcherReliefActivation) {
				return processingActivations.All(a => a is AbilityActivation || a is ContinueActivation);
			}
			// if you're a continue, you can do that too, what's the big deal
			if (nextActivation is ContinueActivation) {
				return true;
			}
			
			// if there aren't any other activations, let us interact
			return processingActivations.Count() == 0;
		}
	}
}
