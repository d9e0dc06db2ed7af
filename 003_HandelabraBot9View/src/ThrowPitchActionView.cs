/*
 * Logs the pitch result, activates the pitch result panel and starts its animation; the completion
 * callback finishes the action and then hides the panel again.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;


namespace Handelabra.Bot9.View
{
	public class ThrowPitchActionView : GameActionView 
	{
		//UI
		public PitchResultPanel PitchResultPanel;

		public override void DidPerformAction(GameAction action)
		{
			var tpa = action as ThrowPitchAction;

			Debug.LogFormat("Pitch result: {0}", tpa.PitchResult);

			// call the PitchResultPanel to animate the pitch result
			PitchResultPanel.gameObject.SetActive(true);
			StartCoroutine(PitchResultPanel.AnimatePitchResult(tpa, () =>
			{
				FinishProcessingGameAction(action);
				PitchResultPanel.gameObject.SetActive(false);
			}));
		}
	}
}
