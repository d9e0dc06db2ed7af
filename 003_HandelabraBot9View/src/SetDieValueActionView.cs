using System;
using System.Linq;
using System.Collections;
using UnityEngine;
using DiceMaster;
using Handelabra.Bot9.Engine.Controller;


namespace Handelabra.Bot9.View
{
	/// <summary>
	/// Shows a value the engine has set on a die and moves the die to where the rules now require
	/// it.
	/// </summary>
	public class SetDieValueActionView : GameActionView
	{
		public DiceBox DiceBox;


		public override void DidPerformAction(GameAction action)
		{
			Debug.LogFormat("SetDieValueActionView DidPerformAction: {0}", action);
			StartCoroutine(AnimateSetDieValue(action as SetDieValueAction));
		}

		private IEnumerator AnimateSetDieValue(SetDieValueAction action)
		{
			// All we have to do is change the actual value on the die
			// The other view components (such as PitchResultPanel) will observe the change and adjust themselves accordingly

			// NOTE: I know this can be done in the DidPerform method but I wrapped it a coroutine such that
			// future visual effects can be added more easily if needed
			DiceMaster.Dice die = DiceBox.GetDie(action.DieToSet.DieType, allowActive: true, allowViewing: true, allowReference: true);

			// SideIndex is zero based while the face shown is one based, so side 0 shows face 1
			// and a side index of -1 gives face 0.
			int face = action.DieToSet.SideIndex + 1;
			Debug.LogFormat("Showing face: {0} on {1}", face, action.DieToSet);

			// A face of 0 skips the animation and leaves the activation flag untouched, but the
			// action is still finished.
			if (face > 0)
			{
				yield return StartCoroutine(DiceBox.ShowFaceAnimated(die, face));

				//if a die is in the decision or reference list, then it was already moved there
				//otherwise, we need to move it there
				if (DiceBox.ActiveDice.Contains(die))
				{
					// Dice that prevent abilities go to the reference spot; otherwise they stay
					// laid out for viewing.
					if (action.AlsoPreventsAbilities)
					{
						Debug.Log("Action prevents abilities, moving dice to reference.");
						yield return StartCoroutine(DiceBox.PositionDiceForReference(DiceBox.ActiveDice));
					}
					else
					{
						Debug.Log("Action does not prevent abilities, moving dice to viewing.");
						yield return StartCoroutine(DiceBox.PositionDiceForViewing(DiceBox.ActiveDice));
					}
				}

				DiceBox.RollDiceActivationInProgress = false;
			}

			FinishProcessingGameAction(action);
		}
	}
}
