/*
 * Drives the tutorial during a game: it loads the goal and popup data, turns game actions and
 * activations into popup lookups, and advances goals as they are accomplished. LoadData must run
 * first, because every other member reads the data model it creates; it also hands this manager
 * and the initial goals to the tutorial panel. Engine events arrive through HandleActivation and
 * HandleDidPerformGameAction, which gather filter values and pass them to GetPopup. AccomplishGoal
 * marks a goal done, swaps it for the next goal in the unlock tree, and refreshes the panel and
 * analytics.
 */
using System;
using System.Linq;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Handelabra.Bot9.View
{
    public class TutorialManager : MonoBehaviour
    {
        public GameViewController GameViewController;

        /// <summary>
        /// The side the player is learning. It changes how pitch token reveals are counted for
        /// popup variants.
        /// </summary>
        public TeamRole TutorialMode { get; private set; }

        protected TutorialDataModel _dataModel;

        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// Gets a value indicating if the user has accomplished all the tutorial goals.
        /// </summary>
        /// <value><c>true</c> if this instance is tutorial finished; otherwise, <c>false</c>.</value>
        public bool IsTutorialFinished
        {
            // True once every active goal has been removed. A goal is removed when it is
            // accomplished while active and FindNextGoal finds nothing after it.
            get { return _dataModel.ActiveGoals.Count() == 0; }
        }

        /// <summary>
        /// Gets a value indicating whether the user has been shown the end popup.
        /// </summary>
        /// <value><c>true</c> if this instance has end popup been shown; otherwise, <c>false</c>.</value>
        public bool HasEndPopupBeenShown
        {
            get { return _dataModel.EndPopup.HasBeenShown; }
        }

        public void LoadData(TextAsset data, TeamRole mode)
        {
            _dataModel = new TutorialDataModel(data.text);
            TutorialMode = mode;
            GameViewController.TutorialPanel.TutorialManager = this;
            GameViewController.TutorialPanel.UpdateGoals(_dataModel.ActiveGoals);
        }

        /// <summary>
        /// Looks up a popup keyed by the activation's class name. For a pitcher relief activation,
        /// the variant is "canGainRelief" when either fatigue is above its minimum (e.g. location
        /// fatigue 2 with minimum 1), otherwise "cannotGainRelief".
        /// </summary>
        public virtual void HandleActivation(Activation activation)
        {
            Game game = activation.GameController.Game;

            TutorialPopup popup = null;
            string actionName = activation.GetType().Name;
            string variant = null;

            if (activation is PitcherReliefActivation)
            {
                PitcherCard card = game.ActivePitcher;
                bool canGain = (card.LocationFatigue > card.MinimumLocationFatigue || card.DirectionFatigue > card.MinimumDirectionFatigue);
                variant = canGain ? "canGainRelief" : "cannotGainRelief";
            }

            popup = _dataModel.GetPopup(variant: variant, activation: actionName);
            if (popup != null)
            {
                ShowPopupWithReplacements(popup, game);
            }
        }

        public virtual void HandleWillPerformGameAction(GameAction action)
        {
        }

        /// <summary>
        /// Collects filter values that depend on the kind of action and looks up a popup with them.
        /// The action's class name is always passed, so only popups whose action field equals that
        /// name can match here.
        /// </summary>
        public virtual void HandleDidPerformGameAction(GameAction action)
        {
            GameController controller = action.GameController;
            Game game = controller.Game;

            TutorialPopup popup = null;
            string actionName = action.GetType().Name;

            StateType? state = null;
            PitchType? pitchType = null;
            PitchResult? pitchResult = null;
            bool? hasAbilities = null;
            string variant = null;

            Direction? pitcherDirection = null;
            Location? pitcherLocation = null;

            if (action is StateChangeAction)
            {
                StateChangeAction stateChange = action as StateChangeAction;
                state = stateChange.ToStateController.StateType;

                // Once all goals are done, the next change to the batter switch state shows the
                // end popup instead of doing a lookup.
                if (IsTutorialFinished && state == StateType.BatterSwitch)
                {
                    popup = _dataModel.EndPopup;
                }
                else
                {
                    variant = null;

                    // The pitch die value is a filter only in these three states. In other states,
                    // popups are matched regardless of pitch type.
                    if (state == StateType.ComparePitchTokens || state == StateType.ModifyPitchRoll || state == StateType.ModifySwingRoll)
                    {
                        pitchType = game.PitchDie.CurrentValue;
                    }

                    // hasAbilities is true when the active pitcher, or the active batter in the
                    // swing state, could use at least one of the four ability types on this pitch.
                    if (state == StateType.ModifyPitchRoll)
                    {
                        hasAbilities = (controller.IsAbilityPossibleToUseThisPitch(controller.ActivePitcherCardController, AbilityType.White) || controller.IsAbilityPossibleToUseThisPitch(controller.ActivePitcherCardController, AbilityType.Red) || controller.IsAbilityPossibleToUseThisPitch(controller.ActivePitcherCardController, AbilityType.Double) || controller.IsAbilityPossibleToUseThisPitch(controller.ActivePitcherCardController, AbilityType.Special));
                    }
                    else if (state == StateType.ModifySwingRoll)
                    {
                        hasAbilities = (controller.IsAbilityPossibleToUseThisPitch(controller.ActiveBatterCardController, AbilityType.White) || controller.IsAbilityPossibleToUseThisPitch(controller.ActiveBatterCardController, AbilityType.Red) || controller.IsAbilityPossibleToUseThisPitch(controller.ActiveBatterCardController, AbilityType.Double) || controller.IsAbilityPossibleToUseThisPitch(controller.ActiveBatterCardController, AbilityType.Special));
                    }
                }
            }
            else if (action is RevealPitchTokensAction)
            {
                RevealPitchTokensAction revealPitchTokens = action as RevealPitchTokensAction;
                int revealCount = 0;
                // The variant counts the token contests, direction and location, won by the
                // opposing side: the batter when the player is pitching, the pitcher otherwise.
                // This gives "0", "1" or "2".
                if (TutorialMode == TeamRole.Pitching)
                {
                    if (revealPitchTokens.DirectionWinner.IsBatter)
                    {
                        revealCount++;
                    }
                    if (revealPitchTokens.LocationWinner.IsBatter)
                    {
                        revealCount++;
                    }
                    variant = revealCount.ToString();
                }
                else
                {
                    if (revealPitchTokens.DirectionWinner.IsPitcher)
                    {
                        revealCount++;
                    }
                    if (revealPitchTokens.LocationWinner.IsPitcher)
                    {
                        revealCount++;
                    }
                    variant = revealCount.ToString();
                    // When the player is batting and the pitcher won at least one contest, tokens
                    // equal to the pitcher's ace direction and location add "a". For example, two
                    // pitcher wins with the ace pitch give "2a".
                    if (revealCount > 0)
                    {
                        if (game.ActivePitcher.AcePitchDirection == revealPitchTokens.PitcherPitchTokens.Direction && game.ActivePitcher.AcePitchLocation == revealPitchTokens.PitcherPitchTokens.Location)
                        {
                            variant += "a";
                        }
                    }
                }
            }
            else if (action is ThrowPitchAction)
            {
                ThrowPitchAction throwPitch = action as ThrowPitchAction;
                pitchType = throwPitch.PitchType;
                pitchResult = throwPitch.PitchResult;
            }
            else if (action is IncreaseFatigueAction)
            {
                // Fatigue popups are matched on the away team's current pitch token direction and
                // location.
                pitcherDirection = game.AwayTeam.PitchTokens.Direction;
                pitcherLocation = game.AwayTeam.PitchTokens.Location;
            }

            // Find the popup
            if (popup == null)
            {
                popup = _dataModel.GetPopup(state, action: actionName, variant: variant, pitchType: pitchType, pitchResult: pitchResult, hasAbilities: hasAbilities, pitcherDirection: pitcherDirection, pitcherLocation: pitcherLocation);
            }
            if (popup != null)
            {
                ShowPopupWithReplacements(popup, game);
            }
        }

        /// <summary>
        /// Plays the popup sound effect, fills the {ControlDie} placeholder with the control die's
        /// current value, and hands both the popup and the final text to the panel. The popup's own
        /// Text is left unchanged, so the placeholder is filled afresh each time.
        /// </summary>
        protected void ShowPopupWithReplacements(TutorialPopup popup, Game game)
        {
            EffectsHelper.PlayEffect("popup");

            string replacedText = popup.Text;
            if (replacedText.Contains("{ControlDie}"))
            {
                replacedText = replacedText.Replace("{ControlDie}", game.ControlDie.CurrentValueString);
            }

            GameViewController.TutorialPanel.ShowPopup(popup, replacedText);
        }

        public bool IsGoalActive(TutorialDataModel.Goal identifier)
        {
            return _dataModel.ActiveGoals.Any(g => g.Identifier == identifier);
        }

        /// <summary>
        /// Checks only that the goal exists and is not yet accomplished, not that it is active, so
        /// a goal can be accomplished before it reaches the active list. Unknown identifiers log a
        /// warning and return false.
        /// </summary>
        public bool CanGoalBeAccomplished(TutorialDataModel.Goal identifier)
        {
            if (_dataModel.Goals.ContainsKey(identifier))
            {
                TutorialGoal goal = _dataModel.Goals[identifier];
                return !goal.Accomplished;
            }
            Debug.LogWarningFormat("CanGoalBeAccomplished called with unknown goal: {0}", identifier);
            return false;
        }

        /// <summary>
        /// Accomplishes the goal.
        /// </summary>
        /// <param name="identifier">Identifier.</param>
        public void AccomplishGoal(TutorialDataModel.Goal identifier)
        {
            Debug.Log("AccomplishGoal: " + identifier);

            // Unlike in CanGoalBeAccomplished, this indexer throws for an identifier that was not
            // loaded.
            TutorialGoal goal = _dataModel.Goals[identifier];
            goal.Accomplished = true;

            GameViewController.TutorialPanel.EnqueueAccomplishedGoal(goal);

            // A goal accomplished while not active counts as early. It stays accomplished, so
            // FindNextGoal skips past it once its parent is done.
            bool accomplishedEarly = true;

            if (IsGoalActive(identifier))
            {
                accomplishedEarly = false;

                // Find the child goal, if any
                TutorialGoal childGoal = _dataModel.FindNextGoal(goal);
                if (childGoal == null)
                {
                    _dataModel.RemoveActiveGoal(goal);
                }
                else
                {
                    _dataModel.ReplaceActiveGoal(goal, childGoal);
                }
            }

            GameViewController.TutorialPanel.UpdateGoals(_dataModel.ActiveGoals);

            // Counts every accomplished goal, early ones included, as the step number sent to
            // analytics.
            int goalsFinished = _dataModel.Goals.Where(g => g.Value.Accomplished).Count();
            AnalyticsHelper.LogTutorialStep(goalsFinished, identifier, accomplishedEarly, TutorialMode, GameViewController.GameController.Game);
        }
    }
}
