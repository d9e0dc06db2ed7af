/*
 * Offers a reroll button for the controller's swing die, and clicking it continues the activation
 * without passing the die on. UpdateDisplay refreshes the usage count, and Hide removes the button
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
	public class RerollCrushAbilityView : AbilityView
	{
		//EXTERN
		public DiceUIPanel DiceUIPanel;
		//EXTERN

		public override void Show( AbilityActivation activation, Action proceedCallback )
		{
			Debug.LogFormat("RerollCrushAbilityView Show: {0}", activation);

			RerollCrushAbilityController rcac = activation.AbilityController as RerollCrushAbilityController;
			
            // The clicked die is not used, because SwingDie is the only die offered.
            Action<IDie> buttonCallback = new Action<IDie>( ( IDie clickedChoice ) =>
            {
                proceedCallback();
            } );
            DiceUIPanel.AddReroll( rcac, rcac.SwingDie, activation.Team.IsLocalPlayer, activation.PossibleUsageCount, buttonCallback );
        }
		
		public override void UpdateDisplay( AbilityActivation activation )
		{
			RerollCrushAbilityController rdac = activation.AbilityController as RerollCrushAbilityController;
			// The same controller and die-type key is used here as in Hide.
			DiceUIPanel.UpdateReroll( rdac, rdac.SwingDie.DieType, activation.PossibleUsageCount );
		}
		
		public override void Hide( AbilityActivation activation )
		{
			RerollCrushAbilityController rcac = activation.AbilityController as RerollCrushAbilityController;
			DiceUIPanel.RemoveReroll( rcac, rcac.SwingDie.DieType );
		}
	}
}
