/*
 * Shows the run-rolls panel for a RunRollsActivation, turning other UI off while it is up, and
 * gives the winning TeamRole to the activation before proceeding. Deactivate cleans up and hides
 * the panel and turns the UI back on, undoing Activate's steps.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	public class RunRollsActivationView : ActivationView {
		public RunRollsPanel RunRollsPanel;

		public override void Activate(Activation activation)
		{
			Debug.LogFormat("RunRollsActivationView Activate: {0}", activation);
			RunRollsActivation runRollsActivation = activation as RunRollsActivation;

			RunRollsPanel.gameObject.SetActive(true);
			GameViewController.ToggleUIForRunRolls(false);
			RunRollsPanel.ConfigureWithActivation(runRollsActivation, GameViewController.AIPlayers, delegate(TeamRole winningTeam) {
				Debug.LogFormat("Winning team: {0}", winningTeam);
				runRollsActivation.GiveInfo(winningTeam);
				ProceedWithActivation(runRollsActivation);
			});
		}

		public override bool Deactivate(Activation activation)
		{
			Debug.LogFormat("RunRollsActivationView Deactivate: {0}", activation);
			RunRollsPanel.Cleanup();
			RunRollsPanel.gameObject.SetActive(false);
			GameViewController.ToggleUIForRunRolls(true);
			return true;
		}
	}
}
