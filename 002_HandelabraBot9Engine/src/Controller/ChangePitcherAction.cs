/*
 * Game action that replaces the active pitcher with a given pitcher. The new pitcher's fatigue
 * comes from GameController.AskForInitialFatigue, and falls back to the relief minimum when no
 * value is given. The switch is recorded in the journal before the outgoing pitcher is benched or
 * ejected, depending on the stated reason. A null replacement changes nothing and only logs a
 * warning.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ChangePitcherAction : GameAction
    {
        public PitcherCardController PreviousPitcher { get; private set; }
        public PitcherCardController NextPitcher { get; private set; }
        public ChangePitcherReason ChangePitcherReason { get; private set; }

        public ChangePitcherAction(GameController gameController, PitcherCardController previousPitcher, PitcherCardController nextPitcher, ChangePitcherReason reason, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            PreviousPitcher = previousPitcher;
            NextPitcher = nextPitcher;
            ChangePitcherReason = reason;
        }

        public override void DoAction()
        {
            if (NextPitcher != null)
            {
                var nextPitcherCard = (PitcherCard)NextPitcher.Card;

                // When no value comes back, both location and direction fatigue start at
                // Constants.ReliefPitcherMinimumFatigue.
                int? fatigue = GameController.AskForInitialFatigue(false);
                if (!fatigue.HasValue)
                    fatigue = Constants.ReliefPitcherMinimumFatigue;
                nextPitcherCard.SetMinimumFatigue(Constants.ReliefPitcherMinimumFatigue, Constants.ReliefPitcherMinimumFatigue, false);
                nextPitcherCard.SetFatigue(fatigue.Value, fatigue.Value, true);

                GameController.Game.SetActivePitcher(nextPitcherCard);
                var batter = GameController.Game.ActiveBatter;
                // During the PitcherRelief state, the journal entry records no batter.
                if (GameController.CurrentStateController.StateType == StateType.PitcherRelief)
                    batter = null;

                GameController.Game.Journal.RecordSetPitcherJournalEntry(PreviousPitcher.PitcherCard, nextPitcherCard, batter);

                // Any other reason leaves the previous pitcher neither benched nor ejected.
                if (ChangePitcherReason == ChangePitcherReason.PitcherBenched)
                    GameController.BenchCard(PreviousPitcher, AbilitySource);
                else if (ChangePitcherReason == ChangePitcherReason.PitcherEjected)
                    GameController.EjectCard(PreviousPitcher, AbilitySource);
            }
            else
                Log.Warning("The pitcher could not be changed because ChangePitcherAction.NextPitcher was null.");
        }
    }
}
