/*
 * Drives the tutorial's on-screen UI: goal boxes, a popup, an accomplished-goal banner and an
 * end-of-tutorial panel. Goals finished during play are queued by EnqueueAccomplishedGoal, and
 * Update shows at most one per frame, only while neither the popup nor the banner is active. Once
 * TutorialManager reports the tutorial finished and its end popup shown, Update opens the end
 * panel, saves completion, awards an achievement and logs analytics. CanGameProceed lets callers
 * hold gameplay while any of the three panels is open, and the button handlers start the other
 * tutorial or a demo game, or return to the root menu.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	public class TutorialPanel : MonoBehaviour
	{
		public TutorialManager TutorialManager;

		public TutorialGoalBox[] GoalBoxes;
		public RectTransform GoalPanel;
		public RectTransform PitchingGoalsLocation;
		public RectTransform ReliefGoalsLocation;

		public GameObject AccomplishedGoalPanel;
		public TextMeshProUGUI AccomplishedGoalTitleLabel;
		public TextMeshProUGUI AccomplishedGoalDescriptionLabel;

		public GameObject PopupPanel;
		public TextMeshProUGUI PopupLabel;

		public GameObject EndTutorialPanel;
		public Text OtherTutorialButtonLabel;
		public Image EndTutorialPitcherImage;
		public Image EndTutorialBatterImage;

		/// <summary>
		/// Goals waiting for the banner, drained one at a time in FIFO order by Update.
		/// </summary>
		private Queue<TutorialGoal> _accomplishedGoalsToShow = new Queue<TutorialGoal>();

		void Update()
		{
			// Closing the banner lets the next queued goal appear on a later frame; because the
			// end-panel branch is an else, pending goals are all shown before the end panel opens.
			if (!PopupPanel.activeSelf && !AccomplishedGoalPanel.activeSelf && _accomplishedGoalsToShow.Count > 0)
			{
				var goal = _accomplishedGoalsToShow.Dequeue();
				ShowAccomplishedGoal(goal);
			}
			else if (TutorialManager != null && TutorialManager.IsTutorialFinished && TutorialManager.HasEndPopupBeenShown
				&& !PopupPanel.activeSelf && !EndTutorialPanel.activeSelf)
			{
				EndTutorialPanel.SetActive(true);
				// Batting maps to Pitching and any other mode to Batting, so after batting the
				// label reads "Pitching Training".
				TeamRole otherTutorial = TutorialManager.TutorialMode == TeamRole.Batting ? TeamRole.Pitching : TeamRole.Batting;
				OtherTutorialButtonLabel.text = string.Format("{0} Training", otherTutorial);
				EndTutorialPitcherImage.gameObject.SetActive(otherTutorial == TeamRole.Pitching);
				EndTutorialBatterImage.gameObject.SetActive(otherTutorial == TeamRole.Batting);

				string tutorialCompleteKey;
				string tutorialAchievementKey;
				if (TutorialManager.TutorialMode == TeamRole.Batting)
				{
					tutorialCompleteKey = "CompletedBattingTutorial";
					tutorialAchievementKey = "Base_TutorialBatting";
				}
				else
				{
					tutorialCompleteKey = "CompletedPitchingTutorial";
					tutorialAchievementKey = "Base_TutorialPitching";
				}
				PlayerPrefsX.SetBool(tutorialCompleteKey, true);
				PlayerPrefsX.Save();
				SocialHelper.AwardAchievement(tutorialAchievementKey);
				AnalyticsHelper.LogTutorialComplete(TutorialManager.TutorialMode, TutorialManager.GameViewController.GameController.Game);
			}
		}

		/// <summary>
		/// True only when none of the three panels is open; the goal boxes do not count.
		/// </summary>
		public bool CanGameProceed()
		{
			return !AccomplishedGoalPanel.activeSelf && !PopupPanel.activeSelf && !EndTutorialPanel.activeSelf;
		}

		#region Button Clicks

		/// <summary>
		/// Clears every box, then fills them in order, leaving extra boxes cleared; goals must not
		/// outnumber GoalBoxes, or indexing past the array throws.
		/// </summary>
		public void UpdateGoals(IEnumerable<TutorialGoal> goals)
		{
			foreach (TutorialGoalBox goalBox in GoalBoxes)
			{
				goalBox.Clear();
			}
			int goalIndex = 0;
			foreach (TutorialGoal goal in goals)
			{
				TutorialGoalBox goalBox = GoalBoxes[goalIndex];
				// foreach gives each iteration its own goal variable, so each box's click shows
				// its own goal.
				goalBox.Configure(goal, () =>
				{
					Debug.Log("Clicked goal: " + goal.Title);
					ShowGoalInfo(goal);
				});
				goalIndex++;
			}
		}

		public void EnqueueAccomplishedGoal(TutorialGoal goal)
		{
			_accomplishedGoalsToShow.Enqueue(goal);
		}
		
		public void ShowPopup(TutorialPopup popup, string overrideText)
		{
			// Marks the popup shown, but the label shows only overrideText after template
			// replacement.
			popup.HasBeenShown = true;
			PopupPanel.SetActive(true);
			PopupLabel.text = TextHelper.ReplaceTemplates(overrideText);
		}

		public void ShowGoalInfo(TutorialGoal goal)
		{
			// Reuses PopupPanel, so an open goal-info popup also holds back queued banners and
			// makes CanGameProceed false.
			PopupPanel.SetActive(true);
			string displayText = string.Format("<b>Goal: {0}</b>\n\n{1}", goal.Title, goal.Description);
			PopupLabel.text = TextHelper.ReplaceTemplates(displayText);
		}

		private void ShowAccomplishedGoal(TutorialGoal goal)
		{
			EffectsHelper.PlayEffect("crowd_hit");
			AccomplishedGoalPanel.SetActive(true);
			// Templates here are filled with the white color constant, unlike the popup text.
			AccomplishedGoalTitleLabel.text = TextHelper.ReplaceTemplates(goal.Title, GameConstants.WhiteColorHex);
			AccomplishedGoalDescriptionLabel.text = TextHelper.ReplaceTemplates(goal.Description, GameConstants.WhiteColorHex);
		}

		public void OtherTutorialClicked()
		{
			// Same swap as in Update: picks the tutorial role not just played.
			TeamRole tutorialMode = TutorialManager.TutorialMode == TeamRole.Batting ? TeamRole.Pitching : TeamRole.Batting;
			var data = NewGameDataContainer.CreateInstance(true);
			data.ConfigureForTutorial(tutorialMode);
			AnalyticsHelper.LogTutorialStart(tutorialMode);
            MenuController.PushViewController("Loading");
		}

		public void PlayGameClicked()
		{
			var data = NewGameDataContainer.CreateInstance(true);
			// Starts a demo game in the current tutorial's role.
			data.ConfigureForDemo(TutorialManager.TutorialMode);
			AnalyticsHelper.LogOtherTutorialEvent("Tutorial End Play Game", TutorialManager.TutorialMode, null, null, TutorialManager.GameViewController.GameController.Game);
			MenuController.PushViewController("Loading");
        }

		public void QuitClicked()
		{
			AnalyticsHelper.LogOtherTutorialEvent("Tutorial End Quit", TutorialManager.TutorialMode, null, null, TutorialManager.GameViewController.GameController.Game);
            // Pops back to the root view instead of loading a new game.
            MenuController.PopToRootViewController();
        }

		#endregion

		public void MoveGoalsPanelForFatiguePanel(bool moveToReliefLocation, bool animated)
		{
			// True picks the relief location, false the pitching one; both position and size are
			// copied from the target.
			RectTransform targetRectTransform = moveToReliefLocation ? ReliefGoalsLocation : PitchingGoalsLocation;
			if (animated)
			{
				// Both tweens share one duration, so position and size finish together.
				GoalPanel.DOMove(targetRectTransform.position, GameConstants.PanelSizeChangeDuration);
				GoalPanel.DOSizeDelta(targetRectTransform.sizeDelta, GameConstants.PanelSizeChangeDuration);
			}
			else
			{
				GoalPanel.position = targetRectTransform.position;
				GoalPanel.sizeDelta = targetRectTransform.sizeDelta;
			}
		}
	}
}
