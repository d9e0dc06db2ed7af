/*
 * Compares the pitcher's and the batter's revealed pitch tokens and records a separate winner for
 * location and for direction.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class RevealPitchTokensAction : GameAction
    {
        public PitchTokens PitcherPitchTokens { get; private set; }
        public PitchTokens BatterPitchTokens { get; private set; }
        public PlayerCardController LocationWinner { get; private set; }
        public PlayerCardController DirectionWinner { get; private set; }

        public RevealPitchTokensAction(GameController gameController, PitchTokens pitcherTokens, PitchTokens batterTokens, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            PitcherPitchTokens = pitcherTokens;
            BatterPitchTokens = batterTokens;
        }

        public override void DoAction()
        {
            // Matching values give that part to the batter, and any mismatch gives it to the
            // pitcher. Example: equal locations but different directions gives location to the
            // batter and direction to the pitcher.
            if (PitcherPitchTokens.Location.Value == BatterPitchTokens.Location.Value)
                LocationWinner = GameController.ActiveBatterCardController;
            else
                LocationWinner = GameController.ActivePitcherCardController;

            if (PitcherPitchTokens.Direction.Value == BatterPitchTokens.Direction.Value)
                DirectionWinner = GameController.ActiveBatterCardController;
            else
                DirectionWinner = GameController.ActivePitcherCardController;
        }
    }
}
