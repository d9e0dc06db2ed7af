/*
 * Each time an action is a strikeout, this passive ability reports that it took effect and
 * fatigues the pitcher by one for its team. It has no use step of its own.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class StrikeOutIntimidationAbilityController : AbilityController
    {
        public StrikeOutIntimidationAbilityController(GameController gameController,
                                                      Ability ability,
                                                      int definitionIndex) : base(
                                                          gameController, ability, definitionIndex, false)
        {
        }

        public override void AfterAction(GameAction gameAction)
        {
            if (IsStrikeOut(gameAction))
            {
                TakeEffect(false);

                FatiguePitcher(1, Team);
            }
        }
    }
}
