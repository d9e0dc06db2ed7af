/*
 * Offers relief for the active pitcher through the fatigue panel: bringing in a relief pitcher or
 * lowering fatigue. The callback gives the activation either the location and direction amounts or
 * the chosen pitcher, then proceeds. When neither option applies, a local team's activation
 * proceeds at once, while a remote one is not advanced here.
 */
using UnityEngine;
using System.Linq;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	public class PitcherReliefActivationView : ActivationView {
		public FatiguePanel FatiguePanel;
		public HintPanel HintPanel;

		public override void Activate(Activation activation)
		{
			Debug.LogFormat("PitcherReliefActivationView Activate: {0}", activation);
			PitcherReliefActivation pitcherReliefActivation = activation as PitcherReliefActivation;

			bool showReliefPitchers = pitcherReliefActivation.ReliefPitchers != null && pitcherReliefActivation.ReliefPitchers.Count() > 0;
			if (showReliefPitchers) {
				Debug.LogFormat("Relief pitchers available: {0}", pitcherReliefActivation.ReliefPitchers.ToRecursiveString(", "));
			}

			PitcherCard pitcherCardModel = pitcherReliefActivation.GameController.Game.ActivePitcher;
			// Needs relief left to use and at least one fatigue track above its minimum; for
			// example, relief 2 with both tracks at their minimums offers no fatigue relief.
			bool showFatigueRelief = pitcherReliefActivation.AmountOfReliefToUse > 0 && (pitcherCardModel.LocationFatigue > pitcherCardModel.MinimumLocationFatigue || pitcherCardModel.DirectionFatigue > pitcherCardModel.MinimumDirectionFatigue);
			if (showFatigueRelief) {
				Debug.LogFormat("Fatigue relief available: {0} total, {1} location, {2} direction", pitcherReliefActivation.AmountOfReliefToUse, pitcherReliefActivation.MaximumLocationRelief, pitcherReliefActivation.MaximumDirectionRelief);
			}

			// The tutorial hides relief pitchers but still allows fatigue relief.
			if (GameViewController.IsTutorial) {
				showReliefPitchers = false;
			}

			if (showReliefPitchers || showFatigueRelief) {
				FatiguePanel.ConfigureWithReliefActivation(pitcherReliefActivation, showReliefPitchers, delegate(int loc, int dir, PitcherCardController reliefPitcher) {
					Debug.LogFormat("PitcherReliefActivationView GiveInfo: {0} location, {1} direction, {2} pitcher", loc, dir, reliefPitcher);
					// A null pitcher means fatigue relief was chosen, so the amounts overload of
					// GiveInfo is used.
					if (reliefPitcher == null) {
						pitcherReliefActivation.GiveInfo(loc, dir);
					}
					else {
						pitcherReliefActivation.GiveInfo(reliefPitcher);
					}
					ProceedWithActivation(pitcherReliefActivation);
				});
				if (activation.Team.IsLocalPlayer) {
					HintPanel.ShowNarrowSize();
				}
			}
			else {
				if (activation.Team.IsLocalPlayer) {
					Debug.LogFormat("PitcherReliefActivationView can't do anything, proceeding.");
					ProceedWithActivation(pitcherReliefActivation);
				}
			}
		}
		
		public override bool Deactivate(Activation activation)
		{
			Debug.LogFormat("PitcherReliefActivationView Deactivate: {0}", activation);
            // Runs whichever branch Activate took, clearing the panel and restoring the hint size
            // that Activate may have narrowed.
            FatiguePanel.ClearReliefControls();
			HintPanel.ShowNormalSize();
			return true;
		}
	}
}
