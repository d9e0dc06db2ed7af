/*
 * Steers dice, shows a relief popup and scores goals for the pitching tutorial through the
 * callbacks it overrides from TutorialManager. On a pitcher relief activation, HandleActivation
 * picks a popup by whether the active pitcher has fatigue above its minimum, and moves the goals
 * panel aside for the fatigue panel. HandleWillPerformGameAction fixes upcoming swing and pitch
 * die results toward the active goal, mostly with about a three-in-four chance.
 * HandleDidPerformGameAction moves the goals panel back after every state change and resets outs
 * and runners on a batter switch. It also checks pitches and relief actions against the goals.
 */
using UnityEngine;
using System.Linq;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public class PitchingTutorialManager : TutorialManager
    {
        public PitchingTutorialManager()
            : base()
        {}

        private void Start()
        {
        }

        private void Update()
        {
        }

        public override void HandleActivation(Activation activation)
        {
            base.HandleActivation(activation);

            Game game = activation.GameController.Game;

            TutorialPopup popup = null;
            // The activation's runtime type name is passed to the popup lookup, so popups are
            // matched per activation class.
            string activationName = activation.GetType().Name;

            // Stays null for every activation except PitcherReliefActivation, and while null no
            // popup is looked up.
            string visibilityKey = null;

            // PitcherRelief activation - don't have relief points
            if (activation is PitcherReliefActivation)
            {
                PitcherCard activePitcher = game.ActivePitcher;
                // Relief is available when either fatigue track is above its minimum; for example
                // LocationFatigue 3 with MinimumLocationFatigue 1 gives canGainRelief even if
                // direction fatigue sits at its minimum.
                bool hasAvailableRelief = activePitcher.LocationFatigue > activePitcher.MinimumLocationFatigue
                    || activePitcher.DirectionFatigue > activePitcher.MinimumDirectionFatigue;
                visibilityKey = hasAvailableRelief ? "canGainRelief" : "cannotGainRelief";

                // Move the goals out from underneath the fatigue panel
                GameViewController.TutorialPanel.MoveGoalsPanelForFatiguePanel(true, true);
            }

            if (visibilityKey != null)
            {
                // Only visibilityKey and activationName are given to GetPopup; a null result means
                // nothing is shown.
                popup = _dataModel.GetPopup(null, null, visibilityKey, null, null, null, activationName, null, null);
                if (popup != null)
                {
                    ShowPopupWithReplacements(popup, game);
                }
            }
        }

        public override void HandleWillPerformGameAction(GameAction action)
        {
            base.HandleWillPerformGameAction(action);

            Game game = action.GameController.Game;

            // ---- Dice rolls
            if (action is RollDiceAction)
            {
                // Is the dice enabled?
                if (!game.SwingDie.FixedDieResult.HasValue
                    && !game.PitchDie.FixedDieResult.HasValue
                    && !game.ControlDie.FixedDieResult.HasValue)
                {
                    RollDiceAction rollDiceAction = action as RollDiceAction;

                    // Contact?
                    if (rollDiceAction.RollDiceReason == RollDiceReason.SwingRoll
                        || rollDiceAction.RollDiceReason == RollDiceReason.RerollSwing)
                    {
                        // Strike contact?
                        if (game.PitchDie.CurrentValue == PitchType.Strike)
                        {
                            // Any swing against a Strike pitch face gets a value of 1 to 5, since
                            // Unity's integer Random.Range excludes 6, whichever goal is active.
                            int newValue = Random.Range(1, 6);
                            game.SwingDie.FixNextDieRollResult(newValue);
                        }

                        // Foul?
                        if (IsGoalActive(TutorialDataModel.Goal.GetFoul)
                            && game.PitchDie.CurrentValue == PitchType.Strike)
                        {
                            // Runs after the fix above, so when GetFoul is active and the
                            // three-in-four chance fires, the swing die is fixed again to the
                            // control die's current value, and that is the last value passed.
                            if (Random.value > 0.25f)
                            {
                                game.SwingDie.FixNextDieRollResult(game.ControlDie.CurrentValue);
                            }
                        }
                    }
                    // Pitch?
                    else if (rollDiceAction.RollDiceReason == RollDiceReason.PitchRoll)
                    {
                        // Strike or foul?
                        if (IsGoalActive(TutorialDataModel.Goal.ThrowStrikeS)
                            || IsGoalActive(TutorialDataModel.Goal.GetFoul))
                        {
                            // ThrowStrikeS and GetFoul both force a Strike face; this else-if
                            // chain gives them priority over ThrowStrikeB, then ThrowStrikeC.
                            if (Random.value > 0.25f)
                            {
                                game.PitchDie.FixNextDieRollResult(PitchType.Strike);
                            }
                        }
                        else if (IsGoalActive(TutorialDataModel.Goal.ThrowStrikeB))
                        {
                            if (Random.value > 0.25f)
                            {
                                // A Ball face is forced here because the ThrowStrikeB goal below
                                // needs a Strike result on a Ball pitch type.
                                game.PitchDie.FixNextDieRollResult(PitchType.Ball);
                            }
                        }
                        else if (IsGoalActive(TutorialDataModel.Goal.ThrowStrikeC))
                        {
                            if (Random.value > 0.25f)
                            {
                                // Likewise ThrowStrikeC needs a Strike result on a Corner pitch
                                // type.
                                game.PitchDie.FixNextDieRollResult(PitchType.Corner);
                            }
                        }
                    }
                }
            }
        }

        public override void HandleDidPerformGameAction(GameAction action)
        {
            base.HandleDidPerformGameAction(action);

            Game game = action.GameController.Game;

            // ---- State changes
            if (action is StateChangeAction)
            {
                StateChangeAction stateChangeAction = action as StateChangeAction;

                // Stays false unless this state change enters BatterSwitch, and is passed to the
                // panel move below.
                bool movingForBatterSwitch = false;

                // Batter switching
                if (stateChangeAction.ToStateController.StateType == StateType.BatterSwitch)
                {
                    Debug.Log("PitchingTutorialManager entering BatterSwitch, resetting outs/etc");

                    // Reset things
                    game.SetOuts(0);
                    // Outs and all three base runners are cleared so each new batter starts from
                    // the same situation; pitcher fatigue is left as it is.
                    game.RemoveRunner(game.FirstBaseRunner);
                    game.RemoveRunner(game.SecondBaseRunner);
                    game.RemoveRunner(game.ThirdBaseRunner);

                    // Refresh
                    GameViewController.HUDPanel.UpdateFromGame(game);
                    // The HUD redraw follows the reset so it shows zero outs and empty bases.
                    GameBackgroundBase.Instance.Reset();
                    // The panel move below runs on every StateChangeAction and undoes the move
                    // made for a pitcher relief activation; this flag tells it a batter switch is
                    // under way.
                    movingForBatterSwitch = true;
                }

                // Move the goals under the fatigue panel again - after any batter switch has finished
                GameViewController.TutorialPanel.MoveGoalsPanelForFatiguePanel(false, movingForBatterSwitch);
            }

            // ---- Pitching results
            if (action is ThrowPitchAction)
            {
                // Each goal check is its own if, so one pitch may meet several goals, such as
                // ThrowStrikeS, StrikeOut and ThrowStrikeWithAbilities from a single strike.
                ThrowPitchAction throwPitchAction = action as ThrowPitchAction;

                // Strikes
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.ThrowStrikeS)
                    && throwPitchAction.PitchResult == PitchResult.Strike
                    && throwPitchAction.PitchType == PitchType.Strike)
                {
                    // The three ThrowStrike goals differ only in pitch type (S on Strike, B on
                    // Ball, C on Corner), and each needs a Strike result.
                    AccomplishGoal(TutorialDataModel.Goal.ThrowStrikeS);
                }
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.ThrowStrikeB)
                    && throwPitchAction.PitchResult == PitchResult.Strike
                    && throwPitchAction.PitchType == PitchType.Ball)
                {
                    AccomplishGoal(TutorialDataModel.Goal.ThrowStrikeB);
                }
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.ThrowStrikeC)
                    && throwPitchAction.PitchResult == PitchResult.Strike
                    && throwPitchAction.PitchType == PitchType.Corner)
                {
                    AccomplishGoal(TutorialDataModel.Goal.ThrowStrikeC);
                }

                // Strikeout
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.StrikeOut)
                    && throwPitchAction.PitchResult == PitchResult.Strike
                    && game.Strikes == Engine.Constants.NumberOfStrikesForAnOut)
                {
                    // Strikes is read after the pitch, so the goal is met by the pitch that brings
                    // the count to NumberOfStrikesForAnOut.
                    AccomplishGoal(TutorialDataModel.Goal.StrikeOut);
                }

                // Strike abilities
                var usedAbilities = game.Journal.FindUseAbilityEntriesThisPitch(a => a.Ability.AbilityType != AbilityType.Trait && a.Ability.PlayerCard == game.ActivePitcher);

                // Strike w/ abilities
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.ThrowStrikeWithAbilities)
                    && throwPitchAction.PitchResult == PitchResult.Strike
                    && usedAbilities.Count() > 0)
                {
                    // usedAbilities holds only non-Trait abilities of the active pitcher used this
                    // pitch; at least one is needed.
                    Debug.Log("Strike used abilities: " + usedAbilities.ToRecursiveString(", "));
                    AccomplishGoal(TutorialDataModel.Goal.ThrowStrikeWithAbilities);
                }

                // Foul
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.GetFoul)
                    && throwPitchAction.PitchResult == PitchResult.Foul)
                {
                    // A Foul result on any pitch type meets GetFoul.
                    AccomplishGoal(TutorialDataModel.Goal.GetFoul);
                }

                // Use ace pitcher ability
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.UseAcePitchAbility))
                {
                    // Used an ability on the pitcher
                    if (usedAbilities.Any(a => a.Ability.AbilityType == AbilityType.Special))
                    {
                        // Only Special abilities among the pitcher's non-Trait entries qualify.
                        AccomplishGoal(TutorialDataModel.Goal.UseAcePitchAbility);
                    }
                }
            }

            // ---- Pitching relief
            // Gain relief
            if (CanGoalBeAccomplished(TutorialDataModel.Goal.GainRelief)
                && action is ApplyReliefAction)
            {
                // This check sits outside the pitch block, so any ApplyReliefAction is tested, not
                // only those following a pitch.
                ApplyReliefAction applyReliefAction = action as ApplyReliefAction;
                if (applyReliefAction.DirectionRelief > 0 || applyReliefAction.LocationRelief > 0)
                {
                    // Either relief amount above zero counts: DirectionRelief 0 with
                    // LocationRelief 1 meets the goal, both 0 does not.
                    AccomplishGoal(TutorialDataModel.Goal.GainRelief);
                }
            }
        }
    }
}
