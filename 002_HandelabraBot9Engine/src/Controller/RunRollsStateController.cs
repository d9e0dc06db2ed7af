/*
 * Runs the run-roll contest. Entering the state clears any earlier winner and resets the pitch and
 * swing dice. In the basepath variant the engine rolls the control and swing dice itself and rolls
 * again until one side wins; otherwise the choice goes to a RunRollsActivation. IsBatterRunning is
 * kept in the state's properties, copied to the next EvaluateRunRolls state on leaving, and then
 * reset to its default of true.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class RunRollsStateController : StateController
    {
        private const string IsBatterRunningKey = "IsBatterRunning";

        public RunRollsStateController(GameController gameController, PhaseController phaseController, State state)
            : base(gameController, phaseController, state, null)
        {
        }

        public bool IsBatterRunning
        {
            get { return GetPropertyBool(IsBatterRunningKey, true); }
            set { SetProperty(IsBatterRunningKey, value); }
        }

        public override void EnterState()
        {
            GameController.ResetRunWinningTeam();
            GameController.ResetPitchDice();
            GameController.ResetSwingDie();
        }

        public override void RunState(bool fromSavedGame)
        {
            if (Game.IsBasepathVariant)
                RollRunDice();
            else
                GameController.ActivateRunRolls(null);
        }

        /// <summary>
        /// Runs after each die roll but acts only once both dice have values, so the first of the
        /// two callbacks does nothing.
        /// </summary>
        private void DieRolledResponse(RollDiceActivation activation)
        {
            if (Game.SwingDie.IsSet && Game.ControlDie.IsSet)
            {
                int swingRoll = Game.SwingDie.CurrentValue.Value;
                int controlRoll = Game.ControlDie.CurrentValue.Value;
                int safe = GameController.GetContactMinimumSafeRoll();
                int outR = GameController.GetContactMinimumOutRoll();
                
                Team winningTeam = null;

                // The batter wins when the swing reaches the safe minimum and the control either
                // misses the out minimum or doesn't beat the swing. The pitcher wins when the
                // control reaches the out minimum and the swing misses safe or is lower. Example:
                // with safe 5 and out 5, swing 6 against control 5 goes to the batter, while swing
                // 4 against control 4 gives neither, so both dice are rolled again.
                if (swingRoll >= safe)
                {
                    if (controlRoll >= outR)
                    {
                        if (swingRoll >= controlRoll)
                            winningTeam = BattingTeam;
                        else
                            winningTeam = PitchingTeam;
                    }
                    else
                        winningTeam = BattingTeam;
                }
                else if (controlRoll >= outR)
                    winningTeam = PitchingTeam;

                if (winningTeam != null)
                    GameController.SetRunWinningTeam(winningTeam);
                else
                    RollRunDice();
            }
        }

        private void RollRunDice()
        {
            GameController.ResetSwingDie();
            GameController.ResetControlDie();
            GameController.ActivateDice(new IDie[] { Game.ControlDie }, RollDiceReason.RunRoll, ActivePitcherCardController, DieRolledResponse);
            GameController.ActivateDice(new IDie[] { Game.SwingDie }, RollDiceReason.RunRoll, ActiveBatterCardController, DieRolledResponse);
        }

        public override StateType? GetNextState()
        {
            return StateType.EvaluateRunRolls;
        }

        public override void LeaveState(StateController nextState)
        {
            if (nextState is EvaluateRunRollsStateController)
            {
                ((EvaluateRunRollsStateController)nextState).IsBatterRunning = IsBatterRunning;
            }
            ClearProperty(IsBatterRunningKey);
            IsBatterRunning = true;
        }

        public override string ToString()
        {
            return string.Format("The Batter and the Pitcher roll their dice until they get a 5 or a 6 (or less, if modified by speed/fielding modifiers).");
        }
    }
}
