/*
 * Puts one adjustment button per controller choice for its die on the dice panel. Clicking a
 * button hands that value to the controller and continues the activation. UpdateDisplay and Hide
 * walk the same choices to refresh or remove each button.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using UnityEngine.UI;
using System;

namespace Handelabra.Bot9.View
{
    public class AdjustDieAbilityView : AbilityView
    {
		//EXTERN
        public DiceUIPanel DiceUIPanel;
		//EXTERN

        public override void Show( AbilityActivation activation, Action proceedCallback )
        {
            Debug.LogFormat( "AdjustDieAbilityView Show: {0}", activation );

            AdjustDieAbilityController adac = activation.AbilityController as AdjustDieAbilityController;
            Debug.LogFormat( "Die to adjust: {0}, choices: {1}, MaximumNumberOfUsesIfSpecial: {2}, NumberOfUsesGrantedWhenAwarded: {3}", adac.DieToAdjust.DieType, adac.AdjustmentChoices.ToRecursiveString( ", " ), adac.MaximumNumberOfUsesIfSpecial, adac.NumberOfUsesGrantedWhenAwarded );

            foreach(int choice in adac.AdjustmentChoices)
            {
                // One button is added per entry in AdjustmentChoices. It receives the local-player
                // flag and the current PossibleUsageCount.
                DiceUIPanel.AddAdjustment(adac, adac.DieToAdjust, choice, false, activation.Team.IsLocalPlayer, activation.PossibleUsageCount, (int clickedChoice) =>
				{
					// The clicked value reaches the controller before proceedCallback, so the
					// activation continues with that adjustment chosen.
					adac.GiveInfo( clickedChoice );
					proceedCallback();
				});
			}
        }

		public override void UpdateDisplay( AbilityActivation activation )
		{
            AdjustDieAbilityController adac = activation.AbilityController as AdjustDieAbilityController;
            foreach(int choice in adac.AdjustmentChoices)
            {
                // Each button is found again by controller, die type and choice, and given the
                // current usage count.
                DiceUIPanel.UpdateAdjustment(adac, adac.DieToAdjust.DieType, choice,activation. PossibleUsageCount);
            }
		}

		public override void Hide( AbilityActivation activation )
        {
            Debug.LogFormat("AdjustDieAbilityView Hide: {0}", activation);

            AdjustDieAbilityController adac = activation.AbilityController as AdjustDieAbilityController;
            foreach(int choice in adac.AdjustmentChoices)
            {
                // Removal uses the same controller, die type and choice key, so it removes the
                // choices listed when Hide runs.
                DiceUIPanel.RemoveAdjustment(adac, adac.DieToAdjust.DieType, choice);
            }
        }
    }
}
