using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// Adds runs to the score of the team that was batting when the action was created.
    /// </summary>
    public class IncreaseRunsAction : GameAction
	{
        public Team TeamThatScoredRuns { get; private set; }
        public int NumberOfRuns { get; private set; }

        public IncreaseRunsAction(GameController gameController, int numberOfRuns, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            // The team is captured when the action is created, in case the batting team has
            // changed by the time it runs.
            TeamThatScoredRuns = gameController.Game.BattingTeam;
            NumberOfRuns = numberOfRuns;
        }

        public override void DoAction()
        {
            TeamThatScoredRuns.ScoreRuns(NumberOfRuns);
        }
    }
}
