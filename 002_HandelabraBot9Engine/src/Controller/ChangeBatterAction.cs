/*
 * Game action that moves the game on to its next batter and records the switch in the journal,
 * along with the current pitcher.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ChangeBatterAction : GameAction
    {
        public BatterCard NextBatter { get; private set; }

        public ChangeBatterAction(GameController gameController, AbilityController abilitySource = null) : base(gameController, abilitySource)
        {
        }

        public override void DoAction()
        {
            // The current batter is captured before SetNextBatter runs, so the journal entry can
            // name the outgoing batter.
            var currentBatter = GameController.Game.ActiveBatter;
            NextBatter = GameController.Game.SetNextBatter();

            GameController.Game.Journal.RecordSetBatterJournalEntry(currentBatter, NextBatter, GameController.Game.ActivePitcher);
        }
    }
}
