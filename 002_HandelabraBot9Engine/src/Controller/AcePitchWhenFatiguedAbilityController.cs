/*
 * Offers the active pitcher's ace pitch as a choice during pitch-token selection. Before a
 * pitch-token activation runs, it reads the ace location and direction from the active pitcher
 * card and adds that pair to the activation's choices.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class AcePitchWhenFatiguedAbilityController : AbilityController
    {
        public AcePitchWhenFatiguedAbilityController(GameController gameController,
                                                     Ability ability,
                                                     int definitionIndex) : base(
                                                         gameController, ability, definitionIndex, false)
        {
        }

        public override void BeforeActivation(Activation activation)
        {
            if (IsChoosePitchTokensActivation(activation))
            {
                PitchTokensActivation pitchTokensActivation =
                    activation as PitchTokensActivation;

                Location loc = ActivePitcherCardController.PitcherCard.AcePitchLocation;
                Direction dir = ActivePitcherCardController.PitcherCard.AcePitchDirection;

                // The presence check stops the pair from being listed twice, and TakeEffect(true)
                // fires only when the pair is actually added.
                if (!pitchTokensActivation.HasPitchTokenPairChoice(loc, dir))
                {
                    TakeEffect(true);

                    pitchTokensActivation.AddPitchTokenPairChoice(loc, dir);
                }
            }
        }
    }
}
