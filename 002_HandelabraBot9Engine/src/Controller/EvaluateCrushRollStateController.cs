/*
 * Reads the crush reroll on the swing die and decides what happens next. The chosen next state is
 * stored as a state property, so GetNextState can report it after RunState has finished. The
 * results lead to run rolls, a single, a double, or a fielding roll of the control die that leads
 * to HomeRunCheck. The property is cleared on leaving, so a choice never carries into a later
 * visit.
 */
using System;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class EvaluateCrushRollStateController : StateController
    {
        private string NextStateProperty = "NextStateProperty";

        public EvaluateCrushRollStateController(GameController gameController, PhaseController phaseController, State state)
            : base(gameController, phaseController, state, null)
        {
        }

        public override void EnterState()
        {
            // The control die is cleared on entry because a swing of 6 rolls it for the fielding
            // check.
            Game.ControlDie.Reset();
        }

        public override void RunState(bool fromSavedGame)
        {
            var swingDie = GameController.Game.SwingDie;
            if (swingDie != null && swingDie.CurrentValue.HasValue)
            {
                var swingVal = swingDie.CurrentValue.Value;

                // Example: a 1 or 2 goes to run rolls; a 3 or 4 advances runners one base and a 5
                // advances them two, and both of those go on to PitcherRelief.
                if (swingVal <= 2)
                    SetProperty(NextStateProperty, StateType.RunRolls);
                else if (swingVal <= 4)
                {
                    GameController.AdvanceRunners(AdvanceRunnersReason.Single, 1);
                    SetProperty(NextStateProperty, StateType.PitcherRelief);
                }
                else if (swingVal == 5)
                {
                    GameController.AdvanceRunners(AdvanceRunnersReason.Double, 2);
                    SetProperty(NextStateProperty, StateType.PitcherRelief);
                }
                else if (swingVal == 6) //roll control die, 1-5 home run, 6 fielded
                {
                    GameController.ActivateDice(new IDie[] { Game.ControlDie }, RollDiceReason.FieldingCheck, ActivePitcherCardController);
                    SetProperty(NextStateProperty, StateType.HomeRunCheck);
                }
            }
            else
            {
                // In this case no next state is stored.
                Log.Warning("EvaluateCrushRollStateController.RunState: The swing die or its value was null so the next state couldn't be determined!");
            }
        }

        public override StateType? GetNextState()
        {
            return GetPropertyStateType(NextStateProperty);
        }

        public override string ToString()
        {
            return string.Format("The crush roll result is evaluated to see what happens next.");
        }

        public override void LeaveState(StateController nextState)
        {
            base.LeaveState(nextState);
            ClearProperty(NextStateProperty);
        }
    }
}
