/*
 * A game action that records the previous and new run-winning teams and applies the new one to the
 * game.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class SetRunWinningTeamAction : GameAction
    {
        #region Properties
        public Team PreviousRunWinningTeam { get; private set; }
        public Team RunWinningTeam { get; private set; }

        #endregion

        #region Constructor
        public SetRunWinningTeamAction(GameController gameController,
                                 Team previousWinningTeam,
                                 Team newWinningTeam,
                                 AbilityController abilitySource = null) : base(gameController, abilitySource)
        {
            this.PreviousRunWinningTeam = previousWinningTeam;
            this.RunWinningTeam = newWinningTeam;
        }

        #endregion

        public override void DoAction()
        {
            // Only the new team is applied; the previous team is kept on the action but not used
            // here. A null new team is passed through as given.
            this.GameController.Game.SetRunWinningTeam(this.RunWinningTeam);
        }
    }
}
