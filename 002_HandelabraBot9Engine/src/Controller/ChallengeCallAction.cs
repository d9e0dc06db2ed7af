/*
 * A game action that settles a challenged call. It captures which team was winning the run when
 * the action is built, and only a reversed call gives the run to the opposite role.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ChallengeCallAction : GameAction
    {
        #region Properties
        public ChallengeCallResult ChallengeCallResult { get; private set; }
        public Team OldRunWinningTeam { get; private set; }
        public Team NewRunWinningTeam { get; private set; }
        #endregion

        #region Constructor
        public ChallengeCallAction(GameController gameController,
                                    ChallengeCallResult challengeCallResult,
                                    AbilityController abilitySource = null) : base(gameController, abilitySource)
        {
            this.ChallengeCallResult = challengeCallResult;
            // The current run-winning team is read at construction time, not when DoAction runs.
            this.OldRunWinningTeam = this.GameController.Game.RunWinningTeam;
        }
        #endregion

        public override void DoAction()
        {
            // A call that stands, or a run with no winner yet, changes nothing.
            if (this.ChallengeCallResult == ChallengeCallResult.CallReversed && this.OldRunWinningTeam != null)
            {
                if (this.OldRunWinningTeam.IsBatting)
                {
                    // A batting winner is swapped for the pitching team, and a pitching winner for
                    // the batting team. A team in neither role leaves NewRunWinningTeam null and
                    // nothing is set.
                    this.NewRunWinningTeam = this.GameController.FindTeam(TeamRole.Pitching);
                }
                else if (this.OldRunWinningTeam.IsPitching)
                {
                    this.NewRunWinningTeam = this.GameController.FindTeam(TeamRole.Batting);
                }

                if (this.NewRunWinningTeam != null)
                {
                    this.GameController.SetRunWinningTeam(this.NewRunWinningTeam, this.AbilitySource);
                }
            }
        }
    }
}
