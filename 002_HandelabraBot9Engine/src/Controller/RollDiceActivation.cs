/*
 * Activation offered to a player's team to roll a set of dice. Choosing it removes the activation,
 * rolls the dice with the stored reason and ability source, and then runs an optional callback
 * with this activation so the caller can read its dice and reason.
 */
using Handelabra.Bot9.Engine.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    public class RollDiceActivation : Activation
    {
        public CardController CardSource { get; private set;  }
        public IEnumerable<IDie> Dice { get; private set; }
        public RollDiceReason RollDiceReason { get; private set; }
        private Action<RollDiceActivation> Response { get; set; }

        public RollDiceActivation(GameController gameController, IEnumerable<IDie> diceToActivate, RollDiceReason reason, PlayerCardController playerCardController, Action<RollDiceActivation> response, AbilityController abilitySource)
            : base(gameController, playerCardController.PlayerCard.Team, false, abilitySource)
        {
            this.Dice = diceToActivate;
            this.RollDiceReason = reason;
            this.CardSource = playerCardController;
            this.Response = response;
        }

        public override void DoActivation()
        {
            // Deactivating before rolling means this activation is no longer current while the
            // roll and the callback run.
            GameController.Deactivate(this);
            GameController.RollDice(this.Dice, RollDiceReason, AbilitySource);

            if (Response != null)
            {
                Response(this);
            }
        }

        public override string ToString()
        {
            return string.Format("[RollDiceActivation: Reason={0} Dice={1}]", RollDiceReason, Dice.Select(d => d.DieType).ToCommaList());
        }

        public override string ToFriendlyString()
        {
            return string.Format("Roll dice: {0}", Dice.Select(d => d.DieType).ToCommaList());
        }
    }
}
