/*
 * A game action that benches the card owned by a given card controller when it runs.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class BenchCardAction : GameAction
    {
        #region Properties
        public CardController CardControllerToBench { get; private set; }
        #endregion

        #region Constructor
        public BenchCardAction(GameController gameController,
                                 CardController cardControllerToBench,
                                 AbilityController abilitySource = null) : base(gameController, abilitySource)
        {
            this.CardControllerToBench = cardControllerToBench;
        }
        #endregion

        public override void DoAction()
        {
            // There is no null check, so the controller and its Card must both be set before the
            // action runs.
            this.CardControllerToBench.Card.Bench();
        }
    }
}
