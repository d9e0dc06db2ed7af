/*
 * Offers one reroll button for the controller's die on the dice panel, and clicking it continues
 * the activation. UpdateDisplay refreshes the usage count and Hide removes the button, both keyed
 * by controller and die type.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using UnityEngine.UI;
using System;

namespace Handelabra.Bot9.View
{
	public class CutFastballAbilityView : AbilityView
	{
		//EXTERN
		public DiceUIPanel DiceUIPanel;
		//EXTERN

		public override void Show( AbilityActivation activation, Action proceedCallback )
		{
			CutFastballAbilityController cfbac = activation.AbilityController as CutFastballAbilityController;

			// The clicked die is ignored and nothing is given to the controller, because only
			// DieToReroll is offered.
			Action<IDie> buttonCallback = new Action<IDie>( ( IDie clickedChoice ) =>
			{
				proceedCallback();
			} );
			DiceUIPanel.AddReroll( cfbac, cfbac.DieToReroll, activation.Team.IsLocalPlayer, activation.PossibleUsageCount, buttonCallback  );
		}
		
		public override void UpdateDisplay( AbilityActivation activation )
		{
			CutFastballAbilityController cfbac = activation.AbilityController as CutFastballAbilityController;
			// The button is located by controller and die type, matching how Hide removes it.
			DiceUIPanel.UpdateReroll( cfbac, cfbac.DieToReroll.DieType, activation.PossibleUsageCount );
		}
		
		public override void Hide( AbilityActivation activation )
		{
			CutFastballAbilityController cfbac = activation.AbilityController as CutFastballAbilityController;
			DiceUIPanel.RemoveReroll( cfbac, cfbac.DieToReroll.DieType );
		}
	}
}
