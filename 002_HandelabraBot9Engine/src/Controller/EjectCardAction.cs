/*
 * A game action that ejects a card and then records the ejection in the game journal under the
 * card's kind.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class EjectCardAction : GameAction
    {
        #region Properties
        public CardController CardControllerToEject { get; private set; }
        #endregion

        #region Constructor
        public EjectCardAction(GameController gameController,
                                 CardController cardControllerToEject,
                                 AbilityController abilitySource = null) : base(gameController, abilitySource)
        {
            this.CardControllerToEject = cardControllerToEject;            
        }
        #endregion

        public override void DoAction()
        {
            // The card is ejected before the journal entry is written. The controller is checked
            // as batter, then pitcher, then support, and the first match decides the cast. A
            // controller that is none of these is ejected without a journal entry.
            this.CardControllerToEject.Card.Eject();
            if (this.CardControllerToEject.IsBatter)
            {
                this.GameController.Game.Journal.RecordEjectCardJournalEntry((BatterCard)this.CardControllerToEject.Card);
            }
            else if (this.CardControllerToEject.IsPitcher)
            {
                this.GameController.Game.Journal.RecordEjectCardJournalEntry((PitcherCard)this.CardControllerToEject.Card);
            }
            else if (this.CardControllerToEject.IsSupport)
            {
                this.GameController.Game.Journal.RecordEjectCardJournalEntry((SupportCard)this.CardControllerToEject.Card);
            }
        }
    }
}
