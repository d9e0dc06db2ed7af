/*
 * Reacts to a state change by logging pitch and state headers, saving if needed and showing the
 * hint for the new state. It then starts a coroutine that tidies the dice and adjusts panels and
 * sound for the destination state. The coroutine waits for the background's own state-change
 * animation and calls FinishProcessingGameAction only after it, so the action stays unfinished
 * until every visual step is done.
 */
using Handelabra.Bot9.Engine.Model;
using System.Collections;
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;


namespace Handelabra.Bot9.View
{
	public class StateChangeActionView : GameActionView
	{
		//UI
		public DiceBox DiceBox;
		public HintPanel HintPanel;
		public RunRollsPanel RunRollsPanel;
		public ActivePlayersPanel ActivePlayersPanel;


		public override void WillPerformAction(GameAction action)
		{
		}

		public override void DidPerformAction(GameAction action)
		{
			StateChangeAction sca = action as StateChangeAction;

			if (sca.ToStateController != null)
			{
				if (sca.ToStateController.StateType == StateType.ChoosePitchTokens)
				{
					Debug.LogFormat("------------------- BEGIN PITCH {0} -------------------", sca.GameController.Game.PitchNumber);
				}

				//leading line to console
				Debug.LogFormat("------------------- PITCH: {0} STATE: {1} -------------------", sca.GameController.Game.PitchNumber, sca.ToStateController.StateType);
			}

			GameViewController.SaveIfNecessary();

			HintPanel.ShowHintForState(sca.ToStateController);

			StartCoroutine(AnimateStateTransition(sca));
		}

		private IEnumerator AnimateStateTransition(StateChangeAction sca)
		{
			// With no previous state, the dice, panel and sound steps are skipped and only the
			// background animation runs.
			if (sca.FromStateController != null)
			{
				StateType fromState = sca.FromStateController.StateType;
				StateType toState = sca.ToStateController.StateType;

				//dice should go back to reference from viewing.
				if (fromState == StateType.ModifyPitchRoll || fromState == StateType.EvaluateCrushRoll ||
				    fromState == StateType.RerollCrushRoll || fromState == StateType.ForceRerollSwing)
				{
					// The dice box is re-activated before the dice are moved into the reference
					// layout.
					DiceBox.gameObject.SetActive(true);
					yield return StartCoroutine(DiceBox.PositionDiceForReference(null));
					// Going to PitcherRelief, the referenced dice stay visible for one second and
					// are then cleared.
					if (toState == StateType.PitcherRelief)
					{
						//wait a second and put the dice away
						yield return new WaitForSeconds(1.0f);
						DiceBox.CleanupAllDice();
					}
				}
				//some fielding actions require us to move the dice to reference for them
				else if (fromState == StateType.ModifySwingRoll && toState != StateType.RerollCrushRoll)
				{
					DiceBox.gameObject.SetActive(true);
					yield return StartCoroutine(DiceBox.PositionDiceForReference(null));
				}
				else if (fromState == StateType.ThrowPitch || toState == StateType.PitcherRelief)
				{
					// Leaving ThrowPitch or heading to PitcherRelief clears the dice, unless
					// HitByPitch or WildPitchRun follows, which keep them.
					if (toState != StateType.HitByPitch && toState != StateType.WildPitchRun)
					{
						DiceBox.CleanupAllDice();
					}
				}


				// Both run roll states hide the run rolls panel and call
				// ToggleUIForRunRolls(true).
				if (toState == StateType.RunRolls || toState == StateType.UnopposedRunRoll)
				{
					RunRollsPanel.gameObject.SetActive(false);
					GameViewController.ToggleUIForRunRolls(true);
				}

				// Pitcher relief, pinch hitter and batter switch states refresh the active players
				// panel from the controller.
				if (toState == StateType.PitcherRelief || toState == StateType.ChoosePinchHitter || toState == StateType.BatterSwitch)
				{
					ActivePlayersPanel.ConfigureFromGameController(sca.GameController, false);
				}

				// The organ effect starts on ChoosePitchTokens and stops for any state at or after
				// ComparePitchTokens in StateType order.
				if (toState == StateType.ChoosePitchTokens)
				{
					EffectsHelper.PlayEffect("organ_bits", false);
				}
				else if (toState >= StateType.ComparePitchTokens)
				{
					EffectsHelper.StopEffect("organ_bits");
				}
			}

			yield return StartCoroutine(GameBackgroundBase.Instance.AnimateStateChange(sca.ToStateController, false));

			FinishProcessingGameAction(sca);
		}
	}
}
