/*
 * Game action that, when run, passes a signed adjustment to a player card's choose-any count. It
 * only stores its inputs when built and changes nothing until DoAction is called.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class AdjustChooseAnyCountAction : GameAction
    {
        public IPlayerCard PlayerCard { get; private set; }
        public int Adjustment { get; private set; }

        public AdjustChooseAnyCountAction(GameController gameController, IPlayerCard player, int adjustment, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            this.PlayerCard = player;
            this.Adjustment = adjustment;
        }

        public override void DoAction()
        {
            this.PlayerCard.AdjustChooseAny(Adjustment);
        }
    }

}
