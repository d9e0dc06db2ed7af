/*
 * Reroller ability that lets the control die be rerolled, up to twice, but only while the pitch
 * die shows a strike. Each use increments a counter property and rolls the control die with the
 * RerollControl reason.
 */
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;


namespace Handelabra.Bot9.Engine.Controller
{
    public class CutFastballAbilityController : DiceRerollerAbilityController
    {
        const string RerollCount = "RerollCount";
        public CutFastballAbilityController(GameController gameController, Ability ability, int definitionIndex)
            : base(gameController, ability, definitionIndex, true, null, null, null, null)
        {
            DiceThatCanBeModified = new List<IDie> { ControlDie };
            DieToReroll = ControlDie;

            // Awarding grants two uses, and two is also the cap when the ability is special,
            // matching the fixed limit returned by MaximumNumberOfDieRerolls.
            NumberOfUsesGrantedWhenAwarded = 2;
            MaximumNumberOfUsesIfSpecial = 2;
        }

        public override bool CanBeActivatedNow(StateController currentStateController)
        {
            if (base.CanBeActivatedNow(currentStateController))
            {
                PitchType? pitchType = GameController.Game.PitchDie.CurrentValue;
                // An unrolled pitch die (null) is not Strike, so that case also returns false
                // here.
                if (pitchType != PitchType.Strike)
                    return false;

                return pitchType.HasValue;
            }


            return false;
        }

        public override void UseAbility()
        {
            IncrementProperty(RerollCount);
            GameController.RollDice(DiceThatCanBeModified, RollDiceReason.RerollControl);
        }

        public override int MaximumNumberOfDieRerolls(IDie die)
        {
            return 2;
        }
    }
}
