using Handelabra.Bot9.Engine.Controller;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    /// <summary>
    /// Maps each engine game action to the view component that displays it, and decides whether two
    /// actions may be displayed together. GetViewForAction tests the action's runtime type against
    /// a fixed chain and fetches the matching view from this GameObject, so every view component
    /// must be attached beside the factory. The chosen view is given the caller's
    /// GameViewController before it is returned. Its FinishProcessingGameAction depends on that
    /// controller.
    /// </summary>
    public class GameActionViewFactory : MonoBehaviour
    {
        /// <summary>
        /// Returns null and logs an error when the action matches no branch or the matching
        /// component is not on this GameObject. The is-checks run top to bottom, so an action whose
        /// type derives from an earlier tested type gets that earlier view. A branch for a derived
        /// type must go above its base type's branch.
        /// </summary>
        public GameActionView GetViewForAction(GameAction action, GameViewController viewController)
        {
            // Starts as null so an unmatched action falls through to the error branch below.
            var actionView = default(GameActionView);
            
            if (action is AbilityTakesEffectAction)
            {
                // GetComponent returns the first component of that type on this GameObject, so one
                // instance of each view serves every action of its kind.
                actionView = GetComponent<AbilityTakesEffectActionView>();
            }
            else if (action is AddCardToGameAction)
            {
                actionView = GetComponent<AddCardToGameActionView>();
            }
            else if (action is AdjustAbilityCountAction)
            {
                actionView = GetComponent<AdjustAbilityCountActionView>();
            }
            else if (action is AdjustChooseAnyCountAction)
            {
                actionView = GetComponent<AdjustChooseAnyCountActionView>();
            }
            else if (action is AdjustDieValueAction)
            {
                actionView = GetComponent<AdjustDieValueActionView>();
            }
            else if (action is AdjustFieldingAction)
            {
                actionView = GetComponent<AdjustFieldingActionView>();
            }
            else if (action is AdjustSpeedAction)
            {
                actionView = GetComponent<AdjustSpeedActionView>();
            }
            else if (action is AdvanceRunnersAction)
            {
                actionView = GetComponent<AdvanceRunnersActionView>();
            }
            else if (action is ApplyReliefAction)
            {
                actionView = GetComponent<ApplyReliefActionView>();
            }
            else if (action is BenchCardAction)
            {
                actionView = GetComponent<BenchCardActionView>();
            }
            else if (action is ChallengeCallAction)
            {
                actionView = GetComponent<ChallengeCallActionView>();
            }
            else if (action is ChangeAbilityUsabilityAction)
            {
                actionView = GetComponent<ChangeAbilityUsabilityActionView>();
            }
            else if (action is ChangeBatterAction)
            {
                actionView = GetComponent<ChangeBatterActionView>();
            }
            else if (action is ChangePitcherAction)
            {
                actionView = GetComponent<ChangePitcherActionView>();
            }
            else if (action is EjectCardAction)
            {
                actionView = GetComponent<EjectCardActionView>();
            }
            else if (action is EvaluatePitchResultAction)
            {
                actionView = GetComponent<EvaluatePitchResultActionView>();
            }
            else if (action is FlipDieAction)
            {
                actionView = GetComponent<FlipDieActionView>();
            }
            else if (action is GameOverAction)
            {
                actionView = GetComponent<GameOverActionView>();
            }
            else if (action is IncreaseBallsAction)
            {
                actionView = GetComponent<IncreaseBallsActionView>();
            }
            else if (action is IncreaseFatigueAction)
            {
                actionView = GetComponent<IncreaseFatigueActionView>();
            }
            else if (action is IncreaseOutsAction)
            {
                actionView = GetComponent<IncreaseOutsActionView>();
            }
            else if (action is IncreaseRunsAction)
            {
                actionView = GetComponent<IncreaseRunsActionView>();
            }
            else if (action is IncreaseStrikesAction)
            {
                actionView = GetComponent<IncreaseStrikesActionView>();
            }
            else if (action is IgnoreAbilityAction)
            {
                actionView = GetComponent<IgnoreAbilityActionView>();
            }
            else if (action is MakeUncrushableAction)
            {
                actionView = GetComponent<MakeUncrushableActionView>();
            }
            else if (action is RemoveRunnerAction)
            {
                actionView = GetComponent<RemoveRunnerActionView>();
            }
            else if (action is RevealPitchTokensAction)
            {
                actionView = GetComponent<RevealPitchTokensActionView>();
            }
            else if (action is ResetPitchCountAction)
            {
                actionView = GetComponent<ResetPitchCountActionView>();
            }
            else if (action is RollDiceAction)
            {
                actionView = GetComponent<RollDiceActionView>();
            }
            else if (action is SetAbilityCountAction)
            {
                actionView = GetComponent<SetAbilityCountActionView>();
            }
            else if (action is SetChooseAnyCountAction)
            {
                actionView = GetComponent<SetChooseAnyCountActionView>();
            }
            else if (action is SetDieValueAction)
            {
                actionView = GetComponent<SetDieValueActionView>();
            }
            else if (action is SetFieldingAction)
            {
                actionView = GetComponent<SetFieldingActionView>();
            }
            else if (action is SetHandednessAction)
            {
                actionView = GetComponent<SetHandednessActionView>();
            }
            else if (action is SetPitchResultAction)
            {
                actionView = GetComponent<SetPitchResultActionView>();
            }
            else if (action is SetPitchTokensAction)
            {
                actionView = GetComponent<SetPitchTokensActionView>();
            }
            else if (action is SetRunWinningTeamAction)
            {
                actionView = GetComponent<SetRunWinningTeamActionView>();
            }
            else if (action is SetSpeedAction)
            {
                actionView = GetComponent<SetSpeedActionView>();
            }
            else if (action is StateChangeAction)
            {
                // StateChangeAction is tested near the end, so a more specific action type
                // deriving from it needs an earlier branch to get its own view.
                actionView = GetComponent<StateChangeActionView>();
            }
            else if (action is ThrowPitchAction)
            {
                actionView = GetComponent<ThrowPitchActionView>();
            }
            else if (action is UnignoreAbilityAction)
            {
                actionView = GetComponent<UnignoreAbilityActionView>();
            }
            else if (action is UseAbilityAction)
            {
                actionView = GetComponent<UseAbilityActionView>();
            }

            // The controller is assigned on every lookup, so the view always reports back to
            // whichever controller asked most recently. Unity's overloaded null check also treats
            // a destroyed component as null here.
            if (actionView != null)
            {
                actionView.GameViewController = viewController;
            }
            else
            {
                Debug.LogErrorFormat("No GameActionView found for {0}", action);
            }

            return actionView;
        }

        /// <summary>
        /// Checks that two actions can be shown simultaneously on the same view controller.
        /// </summary>
        /// <param name="a">A game action.</param>
        /// <param name="b">A game action.</param>
        /// <returns>True if the two actions can be run simultaneously, false if not.</returns>
        public bool CanShowSimultaneously(GameAction a, GameAction b)
        {
            // An action paired with itself is always allowed.
            if (a == b)
            {
                return true;
            }

            // Two SetDieValueAction instances may play together. Every other pairing returns
            // false, including two different actions of any other single type.
            if (a is SetDieValueAction && b is SetDieValueAction)
            {
                return true;
            }

            return false;
        }
    }
}
