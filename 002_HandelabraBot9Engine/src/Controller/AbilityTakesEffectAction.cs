/*
 * A game action that writes an entry to the game journal saying that an ability took effect, and
 * then, unless told to stay in effect, marks that ability's controller as no longer in effect.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    #region AbilityController

    public class AbilityTakesEffectAction : GameAction
    {
        public AbilityController AbilityTakingEffect { get; private set; }
        public bool RemainInEffect { get; private set; }

        public AbilityTakesEffectAction(GameController gameController, AbilityController abilityController, bool remainInEffect, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            this.AbilityTakingEffect = abilityController;
            this.RemainInEffect = remainInEffect;
        }

        public override void DoAction()
        {
            this.GameController.Game.Journal.RecordAbilityTakesEffectEntry(this.AbilityTakingEffect.Ability);
            // The journal entry is written first, so the entry is recorded whether or not the
            // ability stays in effect.
            if (!RemainInEffect)
            {
                this.AbilityTakingEffect.SetToNotInEffect();
            }
        }
    }

    #endregion
}
