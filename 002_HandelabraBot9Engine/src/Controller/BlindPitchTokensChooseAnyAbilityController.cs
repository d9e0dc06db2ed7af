using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// An Ability that blinds the Batter's Pitch Tokens.
    /// </summary>
    public class BlindPitchTokensChooseAnyAbilityController : ChooseAnyAbilityController
    {
        /// <summary>
        /// Key for the batter
        /// </summary>
        private const string BlindedBatter = "BlindedBatter";

        /// <summary>
        /// Creates a new blind pitch tokens ability controller.
        /// </summary>
        /// <param name="gameController">The game controller.</param>
        /// <param name="ability">The ability model.</param>
        /// <param name="definitionIndex">The ability definition index.</param>
        /// <param name="andOrChooseAny">Whether the abilities are <see cref="AndOr.And"/> or <see cref="AndOr.Or"/>.</param>
        /// <param name="numberOfChoices">The number of abilities the player gets to choose.</param>
        /// <param name="choices">The list of abilities the player can choose from.</param>
        public BlindPitchTokensChooseAnyAbilityController(GameController gameController, Ability ability, int definitionIndex, AndOr andOrChooseAny, int numberOfChoices, IEnumerable<AbilityType> choices)
            : base(gameController, ability, definitionIndex, numberOfChoices, choices, andOrChooseAny)
        {
        }

        /// <summary>
        /// The blind stays in effect across pitches; it ends only when the batter switches.
        /// </summary>
        public override bool ShouldResetInEffectOnNewPitch
        {
            get
            {
                return false;
            }
        }

        public override void UseAbility()
        {
            // The current batter is stored so the blind applies only to that batter.
            SetProperty(BlindedBatter, (BatterCard)ActiveBatterCardController.Card);
            SetToInEffect();
            // In And mode the chosen abilities also run; in Or mode only the blind is set here.
            if (IsAnd())
            {
                base.UseAbility();
            }
        }

        public override void BeforeActivation(Activation activation)
        {
            if (IsChoosePitchTokensActivation(activation, TeamRole.Batting))
            {
                PitchTokensActivation pitchTokenActivation = (PitchTokensActivation)activation;
                BatterCard blindedBatter = GetPropertyBatterCard(BlindedBatter);
                // If a different batter is up, nothing takes effect, but the stored batter is
                // still cleared.
                if (blindedBatter != null && ActiveBatterCardController.PlayerCard == blindedBatter)
                {
                    TakeEffect(false);
                    pitchTokenActivation.MustSelectBlindly = true;
                }
                // The property is cleared after the first token choice, so the blind covers one
                // choice only.
                ClearProperty(BlindedBatter);
            }
        }

        public override void BeforeAction(GameAction action)
        {
            if (IsGoingToState(action, StateType.BatterSwitch))
            {
                // On a batter switch the ability ends and the stored batter is forgotten.
                SetToNotInEffect();
                ClearProperty(BlindedBatter);
            }
        }

        public override string ToFriendlyString()
        {
            return "The Batter must choose their Pitch Tokens blindly.";
        }
    }
}
