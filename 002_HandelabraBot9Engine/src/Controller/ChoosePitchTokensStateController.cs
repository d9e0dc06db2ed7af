/*
 * Starts each pitch. Entering the state clears both teams' pitch tokens, both active cards'
 * ability counts and all three dice, increases the pitch number, and sets the pitcher's fielding
 * and the batter's speed to 0. Running the state then asks each side for any tokens it has not yet
 * set, and the flow goes on to comparing them.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ChoosePitchTokensStateController : StateController
    {
        public ChoosePitchTokensStateController(GameController gameController, PhaseController phaseController, State state) : base(gameController, phaseController, state) {}

        public override void EnterState()
        {
            GameController.Game.PitchingTeam.PitchTokens.Reset();
            GameController.Game.BattingTeam.PitchTokens.Reset();
   
            GameController.Game.ActiveBatter.ResetAbilityCounts();
            GameController.Game.ActivePitcher.ResetAbilityCounts();
     
            // The pitch number is increased before abilities are reset for the new pitch.
            GameController.Game.IncreasePitchNumber();
            GameController.ResetAbilitiesOnNewPitch();

            GameController.SetFielding(GameController.ActivePitcherCardController, 0);
            GameController.SetSpeed(GameController.ActiveBatterCardController, 0);

            GameController.Game.SwingDie.Reset();
            GameController.Game.PitchDie.Reset();
            GameController.Game.ControlDie.Reset();
        }

        public override void RunState(bool fromSavedGame)
        {
            // Only unset tokens are requested, so a rerun, such as on a loaded game, keeps choices
            // already made. The null second argument means no ability is the source of the
            // request.
            if (!BatterPitchTokens.AreValuesSet)
            {
                GameController.ActivatePitchTokens(BatterPitchTokens, null);
            }

            if (!PitcherPitchTokens.AreValuesSet)
            {
                GameController.ActivatePitchTokens(PitcherPitchTokens, null);
            }
        }

        public override StateType? GetNextState()
        {
            return StateType.ComparePitchTokens;
        }

        public override string ToString()
        {
            return $"Both players use the Pitch Tokens to secretly select a Direction (Inside or Away) and a Location (High or Low) of the pitch.";
        }
    }
}
