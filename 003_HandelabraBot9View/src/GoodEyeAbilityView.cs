/*
 * Adds one set-value button per number choice, placed alternately on either side of the die. Each
 * button comes from a coroutine that waits until the dice box holds the die. Hide stops any
 * coroutine still waiting before it removes the buttons, so a late button cannot appear after
 * hiding.
 */
using System.Collections.Generic;
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using UnityEngine.UI;
using System;
using System.Collections;

namespace Handelabra.Bot9.View
{
	public class GoodEyeAbilityView : AbilityView
	{
		//EXTERN
		public DiceUIPanel DiceUIPanel;
		//EXTERN

		private List<Coroutine> _pendingButtons = new List<Coroutine>();

		public override void Show( AbilityActivation activation, Action proceedCallback )
		{
			GoodEyeAbilityController geac = activation.AbilityController as GoodEyeAbilityController;

			// The offset changes sign for each choice. With an offset of 50, buttons go at -50,
			// +50, -50 and so on.
			float xOffset = -DiceUIPanel.SetDieValueButtonOffset;
			foreach (int choice in geac.NumberChoices)
			{
				// Each handle is kept so that Hide can stop it.
				_pendingButtons.Add( StartCoroutine( AddButton(geac, choice, xOffset, activation.Team.IsLocalPlayer, proceedCallback) ) );
				xOffset = -xOffset;
			}
		}

		private IEnumerator AddButton(GoodEyeAbilityController geac, int choice, float xOffset, bool enableButton, Action proceedCallback)
		{
			// Polls once per frame. If the die never appears, the coroutine runs until Hide stops
			// it.
			while( DiceUIPanel.DiceBox.GetDie( geac.DieToSet.DieType, true, true ) == null )
			{
				yield return null;
			}

			DiceUIPanel.AddSetDieValue(geac.DieToSet, choice, true, xOffset, 0, enableButton, ( int clickedChoice ) =>
			{
				// The clicked number is given to the controller before the activation proceeds.
				geac.GiveInfo( clickedChoice );
				proceedCallback();
			} );
		}
		
		/// <summary>
		/// Stops any coroutine still waiting to add its button, then removes the buttons.
		/// </summary>
		public override void Hide( AbilityActivation activation )
		{
			foreach (Coroutine pending in _pendingButtons)
			{
				StopCoroutine( pending );
			}
			_pendingButtons.Clear();
			GoodEyeAbilityController geac = activation.AbilityController as GoodEyeAbilityController;
			foreach (int choice in geac.NumberChoices)
			{
				// Buttons are removed by die and choice, matching how they were added.
				DiceUIPanel.RemoveSetDieValue(geac.DieToSet, choice, true);
			}
		}
	}
}
