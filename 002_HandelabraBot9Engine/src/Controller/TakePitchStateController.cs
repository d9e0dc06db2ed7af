/*
 * A custom state that gives the batter the choice of taking the pitch and always continues to
 * PitcherRolls afterwards, so the Pitcher rolls next.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class TakePitchStateController : CustomStateController
    {
        public TakePitchStateController(GameController gameController, State state, AbilityController abilitySource)
            : base(gameController, state, StateType.TakePitch, abilitySource)
        {
        }

        public override StateType? GetNextState()
        {
            // This matches the PitcherRolls step that TakePitchAbilityController interrupts.
            return StateType.PitcherRolls;
        }

        public override string ToString()
        {
            return string.Format("The batter has a chance to decide if they will take the pitch before it is rolled.");
        }
    }
}
