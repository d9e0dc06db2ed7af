using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;


namespace Handelabra.Bot9.View
{
	/// <summary>
	/// Announces Safe or Out once the run is decided, coordinating with the background animation
	/// and the Good Jump prompt.
	/// </summary>
	public class SetRunWinningTeamActionView : GameActionView
	{
		public NotificationPanel NotificationPanel;
		public RunRollsPanel RunRollsPanel;

		public override void DidPerformAction(GameAction action)
		{
			SetRunWinningTeamAction setRunWinningTeamAction = action as SetRunWinningTeamAction;
			Debug.Log("SetRunWinningTeamActionView DidPerformAction Winner: " + setRunWinningTeamAction.RunWinningTeam.TeamRole);
			// A previous winner means this run was already announced, so the action finishes at
			// once with nothing shown.
			if (setRunWinningTeamAction.PreviousRunWinningTeam != null)
			{
				// no need to show a notification since the previous team that won must
				// already have already won in this same run

				FinishProcessingGameAction(action);
			}
			else
			{
				// have to do this here since the game controller finishes the roll 4 results before this action
				var journalEntries = action.GameController.Game.Journal.FindUseAbilityEntriesThisPitch((e) => e.Ability.Definition.AbilityClassType == AbilityClassType.GoodJump);
				bool usedGoodJumpWorkaround = false;
				// Exactly one physical run ability this pitch, with the batting side winning and
				// no Good Jump run to second, triggers the workaround path.
				if (setRunWinningTeamAction.RunWinningTeam.IsBatting && !GameBackgroundBase.Instance.IsGoodJumpRunningToSecond && journalEntries.Count() == 1)
				{
					// Apparently we're in a scenario where the game controller works differently than how it behaves for Good Jump.
					// For the regular run play (without Good Jump active) the player has not performed any physical run ability yet.
					// When we detect this scenario we'll mark this action finished and let the good jump decision prompt handle the rest.
					// Basically, the Good Jump play is treated like the runner is just deciding whether to run or not to retroactively perform the physical run play
					Debug.Log("SetRunWinningTeamActionView using Good Jump workaround!");
					// Finishing here lets the engine move on to the Good Jump decision while the
					// coroutine below still waits to announce.
					FinishProcessingGameAction(action);
					usedGoodJumpWorkaround = true;
				}
				StartCoroutine(this.ShowResultWhenBackgroundFinished(setRunWinningTeamAction, usedGoodJumpWorkaround));
			}
		}

		private IEnumerator ShowResultWhenBackgroundFinished(Engine.Controller.SetRunWinningTeamAction action, bool goodJumpWorkaround)
		{
			// Waiting one frame lets the background react to the new state before its readiness is
			// checked.
			yield return null;

			// Wait until the background can progress to show the "Safe"/"Out" notification
			Debug.Log("SetRunWinningTeamActionView is waiting for the background...");
			while (!GameBackgroundBase.Instance.CanGameProceed())
			{
				yield return null;
			}
			Debug.Log("SetRunWinningTeamActionView finished waiting for the background");

			// In the workaround the announcement waits for the Good Jump decision and for the
			// background to settle again.
			if (goodJumpWorkaround)
			{
				yield return null;
				Debug.Log("SetRunWinningTeamActionView is waiting for good jump decision...");
				while (GameBackgroundBase.Instance.IsWaitingForGoodJumpDecision)
				{
					yield return null;
				}
				Debug.Log("SetRunWinningTeamActionView finished waiting for good jump decision");
				yield return null;
				while (!GameBackgroundBase.Instance.CanGameProceed())
				{
					yield return null;
				}
				yield return null;
			}

			// If the decision turned into a Good Jump run to second, no Safe or Out is shown here.
			if (goodJumpWorkaround && GameBackgroundBase.Instance.IsGoodJumpRunningToSecond)
			{
				Debug.Log("SetRunWinningTeamActionView doing nothing since Good Jump is happening");
			}
			else
			{
				// Now show the safe/out notification
				string title = null;
				string text = null;
				string endEffect = null;
				string umpireEffect = null;
				string crowdEffect = null;
				// Only a safe result has a crowd effect; an out leaves it null so no crowd sound
				// plays.
				if (action.RunWinningTeam.IsBatting)
				{
					title = "Safe!";
					text = "The runner is safe!";
					endEffect = "Contact - Safe Ending";
					umpireEffect = "Safe";
					crowdEffect = "crowd_safe";
				}
				else
				{
					title = "Out!";
					text = "The runner is thrown out!";
					endEffect = "Contact - Out Ending";
					umpireEffect = "Out";
				}

				this.RunRollsPanel.gameObject.SetActive(false);
				this.GameViewController.ToggleUIForRunRolls(true);
				this.NotificationPanel.ShowNotification(title, text, null, false, () =>
				{
					// In the workaround the action was already finished earlier, so finishing it
					// again is skipped.
					if (!goodJumpWorkaround)
					{
						FinishProcessingGameAction(action);
					}
				});

				// Play the umpire sound effect
				var umpireEffectObject = EffectsHelper.PlayUmpireEffect(umpireEffect, 1.0f);

				// Wait until the umpire effect mostly finishes playing.
				// We do this to ensure that the run result sound doesn't overlap misleadingly with the umpire decision
				yield return new WaitForSeconds(umpireEffectObject.clipLength + 0.2f);

				// Stop contact loop and play end effect
				EffectsHelper.StopEffect("Contact - Loop", 0.1f);
				EffectsHelper.PlayEffect(endEffect, false, 1.0f, 0.1f);

				// Play crowd effect if applicable
				if (crowdEffect != null)
				{
					EffectsHelper.PlayEffect(crowdEffect, true);
				}
			}
		}
	}
}
