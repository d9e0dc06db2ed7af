/*
 * Picks the AbilityView component that matches a controller's concrete type and fills in its
 * missing button settings. It chooses the prefab by whether the card is a batter or a pitcher and
 * whether the ability is a trait. Each view is a component on this same GameObject, not a new
 * object. Repeated calls for one controller type therefore return the same view, and defaults stay
 * assigned once set. GetViewForAbility is the entry point that also wires in the
 * GameViewController.
 */
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class AbilityViewFactory : MonoBehaviour
    {
        // Default settings
        public RectTransform ButtonParent;
        /// <summary>
        /// Used when the card is neither a batter nor a pitcher, or as the starting value before
        /// the role-based choice below.
        /// </summary>
        public RectTransform DefaultButtonPrefab;

        public RectTransform PitcherSpecialButtonPrefab;
        public RectTransform PitcherTraitButtonPrefab;

        public RectTransform BatterSpecialButtonPrefab;
        public RectTransform BatterTraitButtonPrefab;

        public AbilityView GetViewForAbility(AbilityActivation activation, GameViewController viewController)
        {
            // A null result means the type matched no branch, or the matching component is not
            // attached to this GameObject.
            AbilityView abilityView = GetViewForAbilityController(activation.AbilityController);
            if (abilityView != null)
            {
                // Set on every call, so the shared view always points at the most recent
                // controller passed in.
                abilityView.GameViewController = viewController;
            }
            else
            {
                // The error is only logged; the caller still receives null and must handle it.
                Debug.LogErrorFormat("No Ability View found for {0}", activation.AbilityController);
            }

            return abilityView;
        }

        public AbilityView GetViewForAbilityController(AbilityController controller)
        {
            // Stays null for any controller type not listed below.
            AbilityView abilityView = null;

            // Determine the correct ability view to load based on the ability controller.
            if (controller is AdjustDieAbilityController)
            {
                // Branches are tested top to bottom, and the first type check that matches decides
                // which component is fetched.
                abilityView = GetComponent<AdjustDieAbilityView>();
            }
            else if (controller is AtTheBatAbilityController)
            {
                abilityView = GetComponent<AtTheBatAbilityView>();
            }
            else if (controller is AutomaticSingleAbilityController)
            {
                abilityView = GetComponent<AutomaticSingleAbilityView>();
            }
            else if (controller is ChangeDiceAbilityController)
            {
                abilityView = GetComponent<ChangeDiceAbilityView>();
            }
            else if (controller is ChokeUpAbilityController)
            {
                abilityView = GetComponent<ChokeUpAbilityView>();
            }
            else if (controller is ClutchHittingAbilityController)
            {
                abilityView = GetComponent<ClutchHittingAbilityView>();
            }
            else if (controller is CutFastballAbilityController)
            {
                abilityView = GetComponent<CutFastballAbilityView>();
            }
            else if (controller is DigInAbilityController)
            {
                abilityView = GetComponent<DigInAbilityView>();
            }
            else if (controller is FlipDieAbilityController)
            {
                abilityView = GetComponent<FlipDieAbilityView>();
            }
            else if (controller is ForceRerollAbilityController)
            {
                abilityView = GetComponent<ForceRerollAbilityView>();
            }
            else if (controller is GoodEyeAbilityController)
            {
                abilityView = GetComponent<GoodEyeAbilityView>();
            }
            else if (controller is GoodJumpAbilityController)
            {
                abilityView = GetComponent<GoodJumpAbilityView>();
            }
            else if (controller is HammeredAbilityController)
            {
                abilityView = GetComponent<HammeredAbilityView>();
            }
            else if (controller is IntentionalBallAbilityController)
            {
                abilityView = GetComponent<IntentionalBallAbilityView>();
            }
            else if (controller is IntimidationAbilityController)
            {
                abilityView = GetComponent<IntimidationAbilityView>();
            }
            else if (controller is KickSomeDirtAbilityController)
            {
                abilityView = GetComponent<KickSomeDirtAbilityView>();
            }
            else if (controller is LevelSwingAbilityController)
            {
                abilityView = GetComponent<LevelSwingAbilityView>();
            }
            else if (controller is NotFallingForItAbilityController)
            {
                abilityView = GetComponent<NotFallingForItAbilityView>();
            }
            else if (controller is PinchHitterAbilityController)
            {
                abilityView = GetComponent<PinchHitterAbilityView>();
            }
            else if (controller is PowerSwingAbilityController)
            {
                abilityView = GetComponent<PowerSwingAbilityView>();
            }
            else if (controller is RerollCrushAbilityController)
            {
                abilityView = GetComponent<RerollCrushAbilityView>();
            }
            else if (controller is RerollDiceAbilityController)
            {
                abilityView = GetComponent<RerollDiceAbilityView>();
            }
            else if (controller is SpitballAbilityController)
            {
                abilityView = GetComponent<SpitballAbilityView>();
            }
            else if (controller is TakeBallAbilityController)
            {
                abilityView = GetComponent<TakeBallAbilityView>();
            }
            else if (controller is TakePitchAbilityController)
            {
                abilityView = GetComponent<TakePitchAbilityView>();
            }
            else if (controller is UnopposedRunRollAbilityController)
            {
                abilityView = GetComponent<UnopposedRunRollAbilityView>();
            }
            else if (controller is WildPitchAbilityController)
            {
                abilityView = GetComponent<WildPitchAbilityView>();
            }

            // Assign any default settings we have
            if (abilityView != null)
            {
                // Assign default parent (if there is one)
                if (abilityView.ButtonParent == null)
                {
                    // Applies only when the view has no parent of its own, so a parent set on the
                    // component is kept.
                    abilityView.ButtonParent = ButtonParent;
                }

                // Assign default button prefab based on player (if there is one)
                if (abilityView.ButtonPrefab == null)
                {
                    // Only filled when the view has no prefab of its own, and the default comes
                    // first. For example, a batter trait ends up with BatterTraitButtonPrefab, a
                    // pitcher special with PitcherSpecialButtonPrefab, and any other card keeps
                    // DefaultButtonPrefab.
                    abilityView.ButtonPrefab = DefaultButtonPrefab;
                    // Batter is checked before pitcher, so a card flagged as both gets batter
                    // prefabs.
                    if (controller.CardController.IsBatter)
                    {
                        if (controller.IsTrait)
                        {
                            abilityView.ButtonPrefab = BatterTraitButtonPrefab;
                        }
                        else
                        {
                            abilityView.ButtonPrefab = BatterSpecialButtonPrefab;
                        }
                    }
                    else if (controller.CardController.IsPitcher)
                    {
                        if (controller.IsTrait)
                        {
                            abilityView.ButtonPrefab = PitcherTraitButtonPrefab;
                        }
                        else
                        {
                            abilityView.ButtonPrefab = PitcherSpecialButtonPrefab;
                        }
                    }
                }
            }

            // Returned even when null; only GetViewForAbility logs that case.
            return abilityView;
        }
    }
}
