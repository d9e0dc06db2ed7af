/*
 * Lets a player make up to a set number of picks from a list of ability types. When used, it
 * passes the list and the count to the GameController for the player's card. Activation is widened
 * to the roll and modify states of the card's own side. It also tells the engine that another
 * ability of a listed type becomes usable.
 */
using Handelabra.Bot9.Engine.Model;
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ChooseAnyAbilityController : AbilityController
    {
        public int NumberOfChoices { get; private set; }
        public IEnumerable<AbilityType> Choices { get; private set; }
        public AndOr? AndOrChooseAny { get; private set; }
        public ChooseAnyAbilityController(GameController gameController, Ability ability, int definitionIndex, int numberOfChoices, IEnumerable<AbilityType> choices, AndOr? andOr)
            : base(gameController, ability, definitionIndex, true)
        {
            NumberOfChoices = numberOfChoices;
            Choices = choices;
            AndOrChooseAny = andOr;
        }
        /// <summary>
        /// During pitch-token comparison it can always be activated if double abilities are used
        /// automatically. A batter card may activate during its roll or swing-modify states, and a
        /// pitcher card during its roll or pitch-modify states. Anything else is left to the base
        /// rule.
        /// </summary>
        public override bool CanBeActivatedNow(StateController currentStateController)
        {
            if (IsCurrentState(StateType.ComparePitchTokens) && GameController.AutoUseDoubleAbilities)
            {
                return true;
            }
            if (CardController.IsBatter)
            {
                if ((currentStateController.StateType == StateType.BatterRolls
                    || currentStateController.StateType == StateType.ModifySwingRoll))
                {
                    return true;
                }
            }
            if (CardController.IsPitcher)
            {
                if ((currentStateController.StateType == StateType.PitcherRolls
                    || currentStateController.StateType == StateType.ModifyPitchRoll))
                {
                    return true;
                }
            }

            return base.CanBeActivatedNow(currentStateController);
        }
        /// <summary>
        /// Does nothing when there is no player card controller.
        /// </summary>
        public override void UseAbility()
        {
            if (PlayerCardController != null)
                GameController.SetPlayerChooseAnyCount(PlayerCardController, Choices, NumberOfChoices);
        }
        /// <summary>
        /// Empty, because this controller holds no information supplied by the view.
        /// </summary>
        public override void Reset()
        {

        }
        /// <summary>
        /// A null AndOr makes both IsAnd and IsOr false.
        /// </summary>
        protected bool IsAnd()
        {
            return AndOrChooseAny.HasValue && AndOrChooseAny.Value == AndOr.And;
        }
        protected bool IsOr()
        {
            return AndOrChooseAny.HasValue && AndOrChooseAny.Value == AndOr.Or;
        }
        public override string ToFriendlyString()
        {
            return "Choose Any (" + Choices.ToCommaList() + ")";
        }
        /// <summary>
        /// Answers true when the other controller's ability type is one of the choices, and false
        /// otherwise, never null.
        /// </summary>
        public override bool? AskIfThisAbilityMakesAnotherAbilityPossibleToUse(AbilityController abilityController)
        {
            return Choices.Any(delegate(AbilityType at) { return at == abilityController.AbilityType; });
        }
    }
}
