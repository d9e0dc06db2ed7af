/*
 * A custom state for the crush-roll reroll that always hands control back to EvaluateCrushRoll, so
 * the new Swing Die value is judged again.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class RerollCrushRollStateController : CustomStateController
    {
        public RerollCrushRollStateController(GameController gameController, State state, AbilityController abilitySource)
            : base(gameController, state, StateType.RerollCrushRoll, abilitySource)
        {
        }

        public override StateType? GetNextState()
        {
            return StateType.EvaluateCrushRoll;
        }

        public override string ToString()
        {
            return string.Format("The batter has a chance to modify the crush roll.");
        }
    }
}
