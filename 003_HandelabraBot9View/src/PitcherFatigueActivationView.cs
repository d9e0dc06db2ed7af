/*
 * Lets a pitcher's fatigue be assigned as location and direction amounts through the fatigue
 * panel, then proceeds with the activation. When either fatigue track has already reached the
 * maximum, the panel is skipped and the activation proceeds at once without GiveInfo.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	public class PitcherFatigueActivationView : ActivationView {
		public FatiguePanel FatiguePanel;
		public HintPanel HintPanel;

		public override void Activate(Activation activation)
		{
			Debug.LogFormat("PitcherFatigueActivationView Activate: {0}", activation);
			PitcherFatigueActivation pitcherFatigueActivation = activation as PitcherFatigueActivation;

			PitcherCard pitcherCardModel = pitcherFatigueActivation.GameController.Game.ActivePitcher;
			// Both tracks must be below the maximum; for example, DirectionFatigue at the maximum
			// takes the else branch even with LocationFatigue at zero.
			if (pitcherCardModel.DirectionFatigue < Engine.Constants.MaximumPitcherFatigue && pitcherCardModel.LocationFatigue < Engine.Constants.MaximumPitcherFatigue) {
				FatiguePanel.ConfigureWithFatigueActivation(pitcherFatigueActivation, delegate(int loc, int dir) {
					Debug.LogFormat("PitcherFatigueActivationView GiveInfo: {0} location, {1} direction", loc, dir);
					pitcherFatigueActivation.GiveInfo(loc, dir);
					ProceedWithActivation(pitcherFatigueActivation);
				});

				if (activation.Team.IsLocalPlayer) {
					HintPanel.ShowNarrowSize();
				}
			}
			else {
				ProceedWithActivation(pitcherFatigueActivation);
			}
		}

		public override bool Deactivate(Activation activation)
		{
			Debug.LogFormat("PitcherFatigueActivationView Deactivate: {0}", activation);
			FatiguePanel.ClearReliefControls();

			HintPanel.ShowNormalSize();
			return true;
		}
	}
}
