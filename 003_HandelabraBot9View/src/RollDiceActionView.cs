using Handelabra.Bot9.Engine.Model;
using System.Collections;
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;


namespace Handelabra.Bot9.View
{
	/// <summary>
	/// Animates a dice roll from the rules engine, then tidies the dice according to why they were
	/// rolled before releasing the action.
	/// </summary>
	public class RollDiceActionView : GameActionView
	{
		//UI stuff
		public DiceBox DiceBox;
		public DiceUIPanel DiceUIPanel;


		public override void WillPerformAction(GameAction action)
		{
			// do nothing
		}

		/// <summary>
		/// The action is cast with "as", so any other action type would throw on the first member
		/// access.
		/// </summary>
		public override void DidPerformAction(GameAction action)
		{
			RollDiceAction rollDiceAction = action as RollDiceAction;

			if (rollDiceAction.NaturalPitchTypeRollResult.HasValue)
			{
				Debug.LogFormat("Rolled pitch type: {0} side index: {1}", rollDiceAction.NaturalPitchTypeRollResult, rollDiceAction.GameController.PitchDie.SideIndex);
			}

			if (rollDiceAction.NaturalNumericalRollResult.HasValue)
			{
				Debug.LogFormat("Rolled numerical: {0}", rollDiceAction.NaturalNumericalRollResult);
			}

			// Saving happens before the animation starts, so the saved state matches the engine
			// rather than what is on screen.
			GameViewController.SaveIfNecessary();

			// let the diceboard know what we are rolling
			foreach (IDie die in rollDiceAction.Dice)
			{
				DiceUIPanel.HighlightDie(DiceBox, die.DieType, false);
			}

			StartCoroutine(AnimateRoll(rollDiceAction));
		}

		// Since the roll action contains everything about the roll
		// we don't need a queue of views.
		private IEnumerator AnimateRoll(RollDiceAction rda)
		{
			// animate the movement of the dice
			yield return StartCoroutine(DiceBox.AnimateRoll(rda));

			// when finished, position the dice neatly
			yield return StartCoroutine(DiceBox.PositionDiceForViewing(null));

			// Pitch and batter rolls stay visible for two seconds and speed rolls for one before
			// all dice are cleared.
			if (rda.RollDiceReason == RollDiceReason.PitchRoll || rda.RollDiceReason == RollDiceReason.SwingRoll)
			{
				// wait a couple of seconds for them to see all the dice
				yield return new WaitForSeconds(2f);
				DiceBox.CleanupAllDice();
			}
			else if (rda.RollDiceReason == RollDiceReason.RunRoll)
			{
				yield return new WaitForSeconds(1.0f);
				DiceBox.CleanupAllDice();
			}
			else if (rda.RollDiceReason == RollDiceReason.FieldingCheck)
			{
				yield return new WaitForSeconds(0.5f);

				// Reference dice already present means the reference spot is taken, so these dice
				// are cleared instead of being moved there.
				if (DiceBox.ReferenceDice.Count > 0)
				{
					//if dice are there, that means we cached the reference dice somewhere
					DiceBox.CleanupAllDice();
				}
				else
				{
					//move dice to reference
					yield return StartCoroutine(DiceBox.PositionDiceForReference(null));
				}
			}

			// The flag is cleared for every roll reason, including ones with no wait or cleanup.
			DiceBox.RollDiceActivationInProgress = false;

			// we are finished processing the action
			FinishProcessingGameAction(rda);
		}
	}
}
