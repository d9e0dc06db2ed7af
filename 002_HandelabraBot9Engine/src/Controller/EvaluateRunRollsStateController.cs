/*
 * Resolves a run roll from whichever team Game.RunWinningTeam names, then always moves on to
 * PitcherRelief. A batting-team win advances runners one base. A pitching-team win makes the
 * runner nearest home, or the batter, out. IsBatterRunning, a stored property that defaults to
 * true, chooses between those branches. It is cleared, along with all dice, when the state is
 * left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class EvaluateRunRollsStateController : StateController
    {
        private const string IsBatterRunningKey = "IsBatterRunning";

        public EvaluateRunRollsStateController(GameController gameController, PhaseController phaseController, State state)
            : base(gameController, phaseController, state, null)
        {
        }

        public bool IsBatterRunning
        {
            get
            {
                // When the property has never been set, the batter is treated as running.
                return GetPropertyBool(IsBatterRunningKey, true);
            }
            set
            {
                SetProperty(IsBatterRunningKey, value);
            }
        }

        public override void RunState(bool fromSavedGame)
        {
            // A null winning team means the view never supplied a result; that case only logs a
            // warning below.
            Team winningTeam = Game.RunWinningTeam;
            if (winningTeam != null)
            {
                if (winningTeam.TeamRole == TeamRole.Batting)
                {
                    if (IsBatterRunning)
                    {
                        // Hit and Run bunt, Kansas move
                        GameController.AdvanceRunners(AdvanceRunnersReason.HitAndRun, 1, true);
                    }
                    else
                    {
                        // In this branch IsBatterRunning is false, so only the runners already on
                        // base advance.
                        GameController.AdvanceRunners(AdvanceRunnersReason.RunnersOnly, 1, IsBatterRunning);
                    }
                    // The winner is cleared after each handled case so that a later run roll does
                    // not reuse it.
                    Game.SetRunWinningTeam(null);
                }
                else if (winningTeam.TeamRole == TeamRole.Pitching)
                {
                    BatterCard runner = GameController.GetRunnerNearestHome();
                    bool proceedAwardBase = true;

                    // Hacks the automatic out of Ethan Roberto if the out is by good jump
                    IEnumerable<UseAbilityJournalEntry> entries = GameController.Game.Journal.FindUseAbilityEntriesThisPitch(e => e.Ability.Definition.AbilityClassType == AbilityClassType.GoodJump);
                    // Two Good Jump ability entries on this pitch suppress the extra base award
                    // that normally follows the out below.
                    if (entries.Count() == 2)
                    {
                        Log.Debug("EvaluateRunRollsStateController: Ethan Roberto is out on Good Jump!");
                        proceedAwardBase = false;
                    }

                    if (IsBatterRunning)
                    {
                        // Wild Pitch, Automatic FC
                        GameController.IncreaseOuts(OutReason.FieldingOut, runner);
                        // The out is recorded first; only afterwards, and only if a runner exists
                        // and no award was suppressed, do the runners and batter advance one base.
                        if (proceedAwardBase)
                        {
                            if (runner != null)
                            {
                                GameController.AdvanceRunners(AdvanceRunnersReason.RunnerOutBatterAdvance, 1, true);
                            }
                        }

                    }
                    else
                    {
                        // Runner(s) were picked off, runners out
                        GameController.RunnerIsOut(runner);
                    }
                    Game.SetRunWinningTeam(null);
                }
                else
                {
                    // A team role other than Batting or Pitching leaves the winning team set and
                    // only logs.
                    Log.Warning("RunRollsActivation has no way to handle a WinningTeam value of " + winningTeam);
                }
            }
            else
            {
                Log.Warning("The view did not provide a winning team to the RunRollsActivation!");
            }
        }

        public override StateType? GetNextState()
        {
            return StateType.PitcherRelief;
        }

        public override void LeaveState(StateController nextState)
        {
            // The running flag is cleared so that the next run roll starts again from the default
            // of true.
            ClearProperty(IsBatterRunningKey);
            ResetAllDice();
        }

        public override string ToString()
        {
            return string.Format("Determine the results of the run state.");
        }
    }
}
