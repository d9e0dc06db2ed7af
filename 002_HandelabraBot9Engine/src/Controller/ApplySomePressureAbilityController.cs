/*
 * An ability that overrides the fatigue a pitcher enters with: starting pitchers get one less than
 * the starting-pitcher minimum, and any other pitcher gets zero.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ApplySomePressureAbilityController : AbilityController
    {
        #region Constructor
        public ApplySomePressureAbilityController(GameController gameController,
                                                        Ability ability,
                                                        int definitionIndex) : base(gameController,
                                                                                     ability,
                                                                                     definitionIndex,
                                                                                     false)
        {
        }
        #endregion

        public override int? AskForInitialPitcherFatigue(bool isStartingPitcher)
        {
            if (isStartingPitcher)
            {
                // One below the constant minimum, so the starting pitcher begins just under the
                // usual floor.
                return Constants.StartingPitcherMinimumFatigue - 1;
            }
            else
            {
                return 0;
            }
        }
    }
}
