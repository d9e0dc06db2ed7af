/*
 * Activation with no team through which a caller reports which team won the run rolls. The minimum
 * winning rolls for both sides are exposed to inform that choice. DoActivation deactivates the
 * activation before passing the winner to GameController.SetRunWinningTeam.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class RunRollsActivation : Activation
    {
        public Team WinningTeam { get; private set; }
        
        public int BatterMinWinningRoll
        {
            get { return GameController.ActiveBatterCardController.GetMinimumWinningRunRoll(); }
        }

        public int PitcherMinWinningRoll
        {
            get { return GameController.ActivePitcherCardController.GetMinimumWinningRunRoll(); }
        }

        public RunRollsActivation(GameController gameController, AbilityController abilitySource)
            : base(gameController, null, false, abilitySource)
        {
        }

        public void GiveInfo(TeamRole winningTeam)
        {
            // The role is turned into a team here, so GiveInfo must be called before DoActivation;
            // otherwise the winner passed on is null.
            WinningTeam = GameController.FindTeam(winningTeam);
        }

        public override void DoActivation()
        {
            GameController.Deactivate(this);
            GameController.SetRunWinningTeam(WinningTeam);
        }

        public override string ToString()
        {
            return string.Format("[RunRollsActivation: InstanceIdentifier={0}, WinningTeam={1}, BatterMinWinningRoll={2}, PitcherMinWinningRoll={3}]", InstanceIdentifier, WinningTeam, BatterMinWinningRoll, PitcherMinWinningRoll);
        }

        public override string ToFriendlyString()
        {
            return string.Format("Run run run run run!");
        }
    }
}
