/*
 * Turns the revealed pitch tokens into ability awards. Location and direction each have a winning
 * card, and the pattern of winners decides the awards. A side that wins both earns Double. A side
 * that wins only one earns Red for location or White for direction. The pitcher also earns Special
 * for an ace pitch unless the batter won both. The flow always continues to PitcherRolls.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ComparePitchTokensStateController : StateController
    {
        public ComparePitchTokensStateController(GameController gameController, PhaseController phaseController, State state) : base(gameController, phaseController, state) {}

        public override void RunState(bool fromSavedGame)
        {
            // Awards are made only on a fresh run, so resuming from a saved game does not grant
            // them again.
            if (!fromSavedGame)
            {
                PitchTokens pitchTokens = PitcherPitchTokens;
                PitchTokens batTokens = BatterPitchTokens;

                // RevealPitchTokens reports the winner of location and the winner of direction as
                // player card controllers, and the awards below depend only on those two results.
                var action = GameController.RevealPitchTokens(pitchTokens, batTokens);

                PlayerCardController locationWinner = action.LocationWinner;
                PlayerCardController directionWinner = action.DirectionWinner;

                // Example: if the batter wins location and the pitcher wins direction, neither
                // double flag is set, so the pitcher gets White and the batter gets Red.
                bool batterDoublePoints = locationWinner.IsBatter && directionWinner.IsBatter;
                bool pitcherDoubleSuccess = locationWinner.IsPitcher && directionWinner.IsPitcher;

                // The fail flags are cleared whenever the same side won both, so a double winner
                // receives only Double and not Red or White as well.
                bool pitcherLocationFail = locationWinner.IsPitcher && !pitcherDoubleSuccess;
                bool pitcherDirectionFail = directionWinner.IsPitcher && !pitcherDoubleSuccess;
                bool batterLocationFail = locationWinner.IsBatter && !batterDoublePoints;
                bool batterDirectionFail = directionWinner.IsBatter && !batterDoublePoints;

                if (pitcherLocationFail)
                {
                    GameController.AwardAbility(ActivePitcherCardController, AbilityType.Red);
                }

                if (pitcherDirectionFail)
                {
                    GameController.AwardAbility(ActivePitcherCardController, AbilityType.White);
                }

                if (pitcherDoubleSuccess)
                {
                    GameController.AwardAbility(ActivePitcherCardController, AbilityType.Double);
                }

                // This check is independent of the pitcher's other awards, so Special can come
                // together with Double, Red or White.
                if (ShouldActivateAcePitch(batterDoublePoints, pitchTokens))
                {
                    GameController.AwardAbility(ActivePitcherCardController, AbilityType.Special);
                }

                if (batterLocationFail)
                {
                    GameController.AwardAbility(ActiveBatterCardController, AbilityType.Red);
                }

                if (batterDirectionFail)
                {
                    GameController.AwardAbility(ActiveBatterCardController, AbilityType.White);
                }

                if (batterDoublePoints)
                {
                    GameController.AwardAbility(ActiveBatterCardController, AbilityType.Double);
                }
            }
        }

        public override StateType? GetNextState()
        {
            return StateType.PitcherRolls;
        }

        /// <summary>
        /// Both pitcher tokens must be chosen and must match the active pitcher's ace location and
        /// direction. A batter double blocks the ace pitch even when they match.
        /// </summary>
        private bool ShouldActivateAcePitch(bool batterDoublePoints, PitchTokens pitcherTokens)
        {
            if (!batterDoublePoints && 
                pitcherTokens.Location != null && pitcherTokens.Location == Game.ActivePitcher.AcePitchLocation && 
                pitcherTokens.Direction != null && pitcherTokens.Direction == Game.ActivePitcher.AcePitchDirection)
            {
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            return $"Both players reveal their pitch tokens." +
                   $"\n\tTokens are awarded to Batter for every correct guess, and to the Pitcher for every incorrect guess." +
                   $"\n\tIf the pitcher selected their ace pitch tokens, and the batter did not guess BOTH correctly, they activate their ace pitch.";
        }
    }
}
