/*
 * State between batters in which the pitcher gets relief. It resets per-pitch abilities on entry,
 * zeroes the pitcher's fielding and the batter's speed, then opens a relief choice sized by the
 * number of empty bases and listing the available relief pitchers. It always continues to
 * BatterSwitch.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class PitcherReliefStateController : StateController
    {
        public PitcherReliefStateController(GameController gameController, PhaseController phaseController, Handelabra.Bot9.Engine.Model.State state) : base(gameController, phaseController, state, null)
        {
        }
        public override void EnterState()
        {
            this.GameController.ResetAbilitiesOnNewPitch();
        }

        public override void RunState(bool fromSavedGame)
        {
            // fromSavedGame is not checked, so these steps run the same way when the state is
            // resumed from a saved game.
            GameController.SetFielding(GameController.ActivePitcherCardController, 0);
            GameController.SetSpeed(GameController.ActiveBatterCardController, 0);
            GameController.ActivateRelief(Game.NumberOfEmptyBases, GameController.AvailableReliefPitchers);
        }

        public override Engine.Model.StateType? GetNextState()
        {
            return StateType.BatterSwitch;
        }
        public override string ToString()
        {
            return "Pitcher receives 1 relief for each open base, which is used to reduce their fatigue (either). They may also switch out to their relief pitcher.";
        }
    }
}
