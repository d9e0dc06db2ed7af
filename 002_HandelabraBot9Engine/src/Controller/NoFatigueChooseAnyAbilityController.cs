using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    /// <summary>
    /// An Ability that prevents the Pitcher from Fatiguing.
    /// </summary>
    public class NoFatigueChooseAnyAbilityController : ChooseAnyAbilityController
    {
        /// <summary>
        /// Creates a new no fatigue choose any ability controller.
        /// </summary>
        /// <param name="gameController">The game controller.</param>
        /// <param name="ability">The ability model.</param>
        /// <param name="definitionIndex">The ability definition index.</param>
        /// <param name="andOrChooseAny">Whether the abilities are <see cref="AndOr.And"/> or <see cref="AndOr.Or"/>.</param>
        /// <param name="numberOfChoices">The number of abilities the player gets to choose.</param>
        /// <param name="choices">The list of abilities the player can choose from.</param>
        public NoFatigueChooseAnyAbilityController(GameController gameController, Ability ability, int definitionIndex, AndOr andOrChooseAny, int numberOfChoices, IEnumerable<AbilityType> choices)
            : base(gameController, ability, definitionIndex, numberOfChoices, choices, andOrChooseAny)
        {
        }

        public override void UseAbility()
        {
            SetToInEffect();
            // The ability is set in effect before the base choices run.
            base.UseAbility();
        }

        public override void BeforeAction(GameAction action)
        {
            // While in effect, UpdateFatigue is skipped by moving straight to BatterRolls.
            ChangeNextStateIfInEffect(action, StateType.UpdateFatigue, StateType.BatterRolls, false);
        }

        public override void AfterAction(GameAction action)
        {
            // In Or mode, this player losing a choice ends the no-fatigue effect.
            if (action is AdjustChooseAnyCountAction && IsInEffectByController && IsOr() && ((AdjustChooseAnyCountAction)action).Adjustment < 0
                && ((AdjustChooseAnyCountAction)action).PlayerCard == PlayerCardController.PlayerCard)
            {
                SetToNotInEffect();
            }
        }

        public override string ToFriendlyString()
        {
            return "Pitcher does not fatigue.";
        }

        public override bool? AskIfPitchIsCrushable()
        {
            // While in effect, this answers true to whether the pitch is crushable; otherwise
            // false, never null.
            return IsInEffectByController;
        }
    }
}
