/*
 * Steers dice and scores goals for the batting tutorial through the action callbacks it overrides
 * from TutorialManager, calling the base handler first each time. Before a roll,
 * HandleWillPerformGameAction looks at which goals are active and fixes the upcoming swing, pitch
 * or control die result, often with about a three-in-four chance, so the wanted outcome is likely.
 * After an action, HandleDidPerformGameAction clears outs, runners and pitcher fatigue whenever
 * the game enters the batter-switch state. It also checks each finished pitch against the goals
 * that can still be accomplished.
 */
using UnityEngine;
using System.Linq;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
    public class BattingTutorialManager : TutorialManager
    {
        public BattingTutorialManager()
            : base()
        {}

        private void Start()
        {
        }

        private void Update()
        {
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
                    // Reached only when none of the three dice already holds a fixed result, so a
                    // result fixed earlier is not overwritten by a second one from this handler.
                    RollDiceAction rollDiceAction = action as RollDiceAction;

                    // Contact?
                    if (rollDiceAction.RollDiceReason == RollDiceReason.SwingRoll
                        || rollDiceAction.RollDiceReason == RollDiceReason.RerollSwing)
                    {
                        // Contact!
                        if (IsGoalActive(TutorialDataModel.Goal.MakeContact)
                            || IsGoalActive(TutorialDataModel.Goal.MakeContactWithAbilities))
                        {
                            // Unity's integer Random.Range excludes its upper bound, so newValue
                            // is 1 to 5; while either contact goal is active, every swing or
                            // reroll gets such a value with no chance check.
                            int newValue = Random.Range(1, 6);
                            game.SwingDie.FixNextDieRollResult(newValue);
                        }
                        // Foul?
                        else if ((IsGoalActive(TutorialDataModel.Goal.GetFoul)
                            && game.PitchDie.CurrentValue == PitchType.Strike)
                            // Corner contact?
                            || (IsGoalActive(TutorialDataModel.Goal.MakeContactWithCorner)
                            && game.PitchDie.CurrentValue == PitchType.Corner))
                        {
                            // Random.value lies in 0..1, so this fires roughly three times in
                            // four, fixing the swing die to the control die's current value; the
                            // control die must already have a value, since .Value throws on an
                            // empty nullable.
                            if (Random.value > 0.25f)
                            {
                                game.SwingDie.FixNextDieRollResult(game.ControlDie.CurrentValue.Value);
                            }
                        }
                        else if (IsGoalActive(TutorialDataModel.Goal.CrushPitch))
                        {
                            if (game.PitchDie.CurrentValue == PitchType.Strike
                                && Random.value > 0.25f)
                            {
                                // Only a Strike pitch face qualifies; the swing die is then fixed
                                // to Engine.Constants.CrushRoll with the same three-in-four
                                // chance.
                                game.SwingDie.FixNextDieRollResult(Engine.Constants.CrushRoll);
                            }
                        }
                    }
                    // Swing?
                    else if (rollDiceAction.RollDiceReason == RollDiceReason.CrushRoll)
                    {
                        // Crush rolls are fixed to a value from 1 to 5 whichever goal is active.
                        int newValue = Random.Range(1, 6);
                        game.SwingDie.FixNextDieRollResult(newValue);
                    }
                    // Pitch?
                    else if (rollDiceAction.RollDiceReason == RollDiceReason.PitchRoll)
                    {
                        // Contact?
                        if (IsGoalActive(TutorialDataModel.Goal.MakeContactWithCorner))
                        {
                            if (Random.value > 0.25f)
                            {
                                // Corner contact comes first in this else-if chain, ahead of the
                                // foul, crush and ball goals, so at most one pitch face is forced
                                // per roll.
                                game.PitchDie.FixNextDieRollResult(PitchType.Corner);
                            }
                        }
                        // Foul?
                        else if (IsGoalActive(TutorialDataModel.Goal.CrushPitch)
                            || IsGoalActive(TutorialDataModel.Goal.GetFoul))
                        {
                            if (Random.value > 0.25f)
                            {
                                game.PitchDie.FixNextDieRollResult(PitchType.Strike);
                            }
                        }
                        // Ball?
                        else if (IsGoalActive(TutorialDataModel.Goal.TakeBall)
                            || IsGoalActive(TutorialDataModel.Goal.TakeBallWithAbilities)
                            || IsGoalActive(TutorialDataModel.Goal.EarnWalk))
                        {
                            if (Random.value > 0.25f)
                            {
                                game.PitchDie.FixNextDieRollResult(PitchType.Ball);
                                // The control die is fixed to 4, 5 or 6 (Random.Range(4, 7)
                                // excludes 7) inside the same chance branch, so pitch and control
                                // dice are forced together or not at all.
                                game.ControlDie.FixNextDieRollResult(Random.Range(4, 7));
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

                // Batter switching
                if (stateChangeAction.ToStateController.StateType == StateType.BatterSwitch)
                {
                    Debug.Log("BattingTutorialManager entering BatterSwitch, resetting outs/etc");

                    // Reset things
                    game.SetOuts(0);
                    // All three bases are cleared along with the outs, so each new batter starts
                    // from the same situation.
                    game.RemoveRunner(game.FirstBaseRunner);
                    game.RemoveRunner(game.SecondBaseRunner);
                    game.RemoveRunner(game.ThirdBaseRunner);

                    // Refresh
                    game.ActivePitcher.SetFatigue(0, 0, false);
                    // These refreshes come after outs, runners and pitcher fatigue are zeroed, so
                    // the HUD and fatigue panel redraw from the reset game; the background is
                    // reset last.
                    GameViewController.HUDPanel.UpdateFromGame(game);
                    GameViewController.FatiguePanel.UpdateFromGame(game, false);
                    GameBackgroundBase.Instance.Reset();
                }
            }

            // ---- Pitching results
            if (action is ThrowPitchAction)
            {
                // Each goal check below is a separate if, so one pitch can meet several goals at
                // once; for example a ball taken after using an ability can meet TakeBall,
                // EarnWalk and TakeBallWithAbilities together.
                ThrowPitchAction throwPitchAction = action as ThrowPitchAction;

                // Ball
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.TakeBall)
                    && throwPitchAction.PitchResult == PitchResult.Ball)
                {
                    AccomplishGoal(TutorialDataModel.Goal.TakeBall);
                }

                // Walk
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.EarnWalk)
                    && throwPitchAction.PitchResult == PitchResult.Ball)
                {
                    // Accepts a ball count equal to NumberOfBallsForAWalk and also zero, so the
                    // goal is still met if the count has been cleared before this handler sees the
                    // pitch.
                    if (game.Balls == 0 || game.Balls == Engine.Constants.NumberOfBallsForAWalk)
                    {
                        AccomplishGoal(TutorialDataModel.Goal.EarnWalk);
                    }
                }

                // Contact
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.MakeContact)
                    && throwPitchAction.PitchResult == PitchResult.Contact)
                {
                    AccomplishGoal(TutorialDataModel.Goal.MakeContact);
                }

                // Ball in play
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.CrushPitch)
                    && throwPitchAction.PitchResult == PitchResult.Crush)
                {
                    AccomplishGoal(TutorialDataModel.Goal.CrushPitch);
                }

                // Ball abilities
                var usedAbilities = game.Journal.FindUseAbilityEntriesThisPitch(a => a.Ability.AbilityType != AbilityType.Trait && a.Ability.PlayerCard == game.ActiveBatter);

                // Contact w/ abilities
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.MakeContactWithAbilities)
                    && throwPitchAction.PitchResult == PitchResult.Contact
                    && usedAbilities.Count() > 0)
                {
                    // usedAbilities holds this pitch's journal entries for abilities of the active
                    // batter with Trait abilities filtered out, so at least one non-Trait ability
                    // must have been used.
                    Debug.Log("Contact used abilities: " + usedAbilities.ToRecursiveString(", "));
                    AccomplishGoal(TutorialDataModel.Goal.MakeContactWithAbilities);
                }

                // Ball w/ abilities
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.TakeBallWithAbilities)
                    && throwPitchAction.PitchResult == PitchResult.Ball
                    && usedAbilities.Count() > 0)
                {
                    Debug.Log("Ball used abilities: " + usedAbilities.ToRecursiveString(", "));
                    AccomplishGoal(TutorialDataModel.Goal.TakeBallWithAbilities);
                }

                // Corner contact
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.MakeContactWithCorner)
                    && throwPitchAction.PitchResult == PitchResult.Contact
                    && throwPitchAction.PitchType == PitchType.Corner)
                {
                    // Needs both a Contact result and a Corner pitch type; contact on any other
                    // pitch type leaves this goal open.
                    AccomplishGoal(TutorialDataModel.Goal.MakeContactWithCorner);
                }

                if (CanGoalBeAccomplished(TutorialDataModel.Goal.GetFoul)
                    && throwPitchAction.PitchResult == PitchResult.Foul)
                {
                    // A Foul result on any pitch type meets GetFoul.
                    AccomplishGoal(TutorialDataModel.Goal.GetFoul);
                }

                // Use MVP ability
                if (CanGoalBeAccomplished(TutorialDataModel.Goal.UseMVPAbility))
                {
                    // Used an ability on the batter
                    if (usedAbilities.Any(a => a.Ability.AbilityType == AbilityType.Special))
                    {
                        // Only Special abilities among the batter's non-Trait entries meet this
                        // goal.
                        AccomplishGoal(TutorialDataModel.Goal.UseMVPAbility);
                    }
                }
            }
        }
    }
}
