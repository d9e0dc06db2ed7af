/*
 * Finds the view for the changed ability and refreshes its usability, then finishes the action
 * immediately.
 */
using Handelabra.Bot9.Engine.Controller;
using UnityEngine;

namespace Handelabra.Bot9.View
{
	public class ChangeAbilityUsabilityActionView : GameActionView
	{
		public AbilityViewFactory AbilityViewFactory;

		#region Overrides of GameActionView
		public override void DidPerformAction(GameAction action)
		{
			var cau = action as ChangeAbilityUsabilityAction;
            
            Debug.Log("ChangeAbilityUsabilityAction: " + cau);

			var abilityView = AbilityViewFactory.GetViewForAbilityController(cau.AbilityController);

			// An ability with no view is skipped, but the action is still finished below.
			if (abilityView != null)
			{
				abilityView.UpdateAbilityUsability(cau);
			}

			FinishProcessingGameAction(action);
		}
		#endregion
	}
}
