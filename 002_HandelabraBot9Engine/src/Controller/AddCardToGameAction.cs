/*
 * A game action that puts a new card on a team and then registers a controller for it with the
 * game controller.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class AddCardToGameAction : GameAction
    {
        #region Properties
        public Team TeamToJoin { get; private set; }
        public ICard CardToAdd { get; private set; }
        #endregion

        #region Constructor
        public AddCardToGameAction(GameController gameController,
                                 Team teamToJoin,
                                 ICard card,
                                 AbilityController abilitySource = null) : base(gameController, abilitySource)
        {
            this.TeamToJoin = teamToJoin;
            this.CardToAdd = card;
        }
        #endregion

        /// <summary>
        /// Does nothing at all when either the team or the card is null. The card joins the team
        /// before its controller is registered.
        /// </summary>
        public override void DoAction()
        {
            if (this.TeamToJoin != null && this.CardToAdd != null)
            {
                this.TeamToJoin.AddNewCard(this.CardToAdd, true);
                this.GameController.AddCardController(this.CardToAdd);
            }
        }
    }
}
