/*
 * State that raises the active pitcher's fatigue after a pitch and always moves on to BatterRolls.
 * It compares the pitching team's pitch-token location and direction with the pitcher's ace pitch
 * and passes one flag per match to IncreaseFatigue.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class UpdateFatigueStateController : StateController
    {
        public UpdateFatigueStateController(GameController gameController, PhaseController phaseController, Model.State state)
            : base(gameController, phaseController, state)
        {
        }

        public override void RunState(bool fromSavedGame)
        {
            if (!fromSavedGame)
            {
                Location? aceLocation = Game.PitchingTeam.PitchTokens.Location;
                Direction? aceDirection = Game.PitchingTeam.PitchTokens.Direction;
                int modLocation = 0;
                int modDirection = 0;
                // Each modifier is 0 or 1, and an unset token counts as no match. For example, a
                // matching location with a different direction gives IncreaseFatigue(1, 0).
                if (aceLocation.HasValue && aceLocation.Value == ActivePitcher.AcePitchLocation)
                    modLocation = 1;
                if (aceDirection.HasValue && aceDirection.Value == ActivePitcher.AcePitchDirection)
                    modDirection = 1;
                GameController.IncreaseFatigue(modLocation, modDirection, null);
            }
        }

        public override StateType? GetNextState()
        {
            return StateType.BatterRolls;
        }

        public override string ToString()
        {
            return string.Format("Whenever a Pitcher throws any part of their Ace Pitch, they Fatigue the token(s) on the Pitch Track.");
        }

    }
}
