/*
 * Adds a reroll button for each die the controller lists in DiceChoice. Clicking one hands the
 * clicked die to the controller and continues the activation. UpdateDisplay and Hide loop over the
 * same dice, keyed by controller and die type.
 */
using System.Linq;
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using UnityEngine.UI;
using System;

namespace Handelabra.Bot9.View
{
	public class RerollDiceAbilityView : AbilityView
	{
		//EXTERN
		public DiceUIPanel DiceUIPanel;
        //EXTERN

		public override void Show( AbilityActivation activation, Action proceedCallback )
		{
			Debug.LogFormat("RerollDiceAbilityView Show: {0}", activation);

			RerollDiceAbilityController rdac = activation.AbilityController as RerollDiceAbilityController;

            Debug.LogFormat("Reroll choices: {0}", rdac.DiceChoice.Select(d => d.DieType).ToRecursiveString(", "));

			foreach(IDie die in rdac.DiceChoice)
            {
				// Each callback uses the die the panel passes back, not the loop variable. That
				// die is given to the controller before proceeding.
				Action<IDie> buttonCallback = new Action<IDie>( ( IDie clickedChoice ) =>
				{
					rdac.GiveInfo( clickedChoice );
					proceedCallback();
				} );
				DiceUIPanel.AddReroll( rdac, die, activation.Team.IsLocalPlayer, activation.PossibleUsageCount, buttonCallback );
            }
		}
		
		public override void UpdateDisplay( AbilityActivation activation )
		{
			RerollDiceAbilityController rdac = activation.AbilityController as RerollDiceAbilityController;
			foreach(IDie die in rdac.DiceChoice)
			{
				// Every listed die's button gets the current PossibleUsageCount.
				DiceUIPanel.UpdateReroll( rdac, die.DieType, activation.PossibleUsageCount );
			}
		}
		
		public override void Hide( AbilityActivation activation )
		{
            Debug.LogFormat("RerollDiceAbilityView Hide: {0}", activation);
			RerollDiceAbilityController rdac = activation.AbilityController as RerollDiceAbilityController;
			foreach(IDie die in rdac.DiceChoice)
			{
				// Removes buttons for the die types DiceChoice lists when Hide runs.
				DiceUIPanel.RemoveReroll( rdac, die.DieType );
			}
		}
	}
}
