/*
 * Refreshes both active players' ability displays, then for a local team's pitch-token activation
 * shows the selector and gives the chosen location and direction back before proceeding. Remote
 * activations get only the refresh.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	public class PitchTokensActivationView : ActivationView {

		public PitchTokenSelector PitchTokenSelector;
		public ActivePlayersPanel ActivePlayersPanel;
		public YourTurnPanel YourTurnPanel;

		public override void Activate(Activation activation)
		{
			PitchTokensActivation pitchTokensActivation = activation as PitchTokensActivation;

			ActivePlayersPanel.UpdatePitcherAbilities(pitchTokensActivation.GameController.ActivePitcherCardController, false, false);
			ActivePlayersPanel.UpdateBatterAbilities(pitchTokensActivation.GameController.ActiveBatterCardController, false, false);

			if (activation.Team.IsLocalPlayer) {
				PitchTokenSelector.gameObject.SetActive(true);
				PitchTokenSelector.ConfigureWithActivation(pitchTokensActivation, delegate(Direction dir, Location loc) {
					Debug.LogFormat("Player chose {0} and {1}", loc, dir);
					pitchTokensActivation.GiveInfo(loc, dir);
					ProceedWithActivation(pitchTokensActivation);
				});
				// The tutorial flag only turns on the highlight image; Deactivate does not turn it
				// off.
				if (GameViewController.IsTutorial) {
					PitchTokenSelector.HighlightImage.gameObject.SetActive(true);
				}

				// True only when both this team and its opponent are local, in which case the turn
				// panel is shown as well.
				if (activation.Team.OpposingTeam.IsLocalPlayer) {
					YourTurnPanel.gameObject.SetActive(true);
					YourTurnPanel.ConfigureWithPitchTokensActivation(pitchTokensActivation);
				}
			}
		}

		public override bool Deactivate(Activation activation)
		{
			// Mirrors Activate, where the selector is only shown for the local team.
			if (activation.Team.IsLocalPlayer) {
				PitchTokenSelector.gameObject.SetActive(false);
			}
			return true;
		}
	}
}
