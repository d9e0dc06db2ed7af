/*
 * Wraps one ability as an activation offered to that ability's team. Construction resets the
 * ability and caches whether it can be used now. After each game action the cache is checked
 * again, and GameController.ChangeAbilityUsability is called only when the value flips.
 * OnActivation and OnDeactivation toggle the ability's activatable flag; on deactivation an unused
 * mandatory trait is also used first, and the count can be zeroed. DoActivation passes the ability
 * to GameController.UseAbility, or logs a warning when it can't be used now.
 */
using System;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class AbilityActivation : Activation
    {
        public AbilityController AbilityController { get; private set; }

        public AbilityActivation(GameController gameController, AbilityController ability, AbilityController abilitySource)
            : base(gameController, ability.Team, false, abilitySource)
        {
            AbilityController = ability;
            // The usability check below runs after Reset, so it sees the ability in its reset
            // state.
            AbilityController.Reset();

            UpdateAbilityUsability();
        }

        public bool IsAbilityUsable()
        {
            return AbilityController.CanBeUsedNow();
        }

        /// <summary>
        /// A trait reports the uses it is granted when awarded, and any other ability reports its
        /// total usable count. The result is 0 when that count is null, or when the ability can't
        /// be used or activated now. Example: a usable, activatable non-trait with a count of 2
        /// gives 2.
        /// </summary>
        public int PossibleUsageCount
        {
            get
            {
                if (IsAbilityUsable() && AbilityController.CanBeActivatedNow(GameController.CurrentStateController))
                {
                    if (AbilityController.Ability.IsTrait)
                        return AbilityController.NumberOfUsesGrantedWhenAwarded;
                    else if (AbilityController.Ability.TotalUsableCount.HasValue)
                        return AbilityController.Ability.TotalUsableCount.Value;
                }
                return 0;
            }
        }

        public override void OnActivation()
        {
            AbilityController.Ability.SetActivatable(true);
        }

        public override void OnDeactivation()
        {
            // A mandatory trait that hasn't been used this pitch is used automatically before the
            // activation goes away.
            if (AbilityController.IsMandatoryTrait && !AbilityController.HasBeenUsedThisPitch(AbilityController))
                AbilityController.UseAbility();
            AbilityController.Ability.SetActivatable(false);
            if (AbilityController.SetAbilityCountToZeroOnDeactivation)
                AbilityController.Ability.SetCount(0);
        }

        public override void DoActivation()
        {
            if (IsAbilityUsable())
                GameController.UseAbility(this.AbilityController);
            else
                Log.Warning("AbilityActivation.DoActivation() was called for an ability that cannot be used now: " + AbilityController);
        }

        public override void AfterAction(GameAction gameAction)
        {
            UpdateAbilityUsability();
        }

        public override string ToString()
        {
            return string.Format("[AbilityActivation: Ability={0} Instance={1} PossibleUsageCount={2}]",
                AbilityController.AbilityType, InstanceIdentifier, PossibleUsageCount);
        }

        public override string ToFriendlyString()
        {
            return AbilityController.Ability.AbilityType + ": " + AbilityController.Ability.Definition.Body;
        }

        private void UpdateAbilityUsability()
        {
            // The first call only seeds the cache and sends no notice. Later calls notify only
            // when the value changes, for example from true to false.
            if (!_isUsable.HasValue)
                _isUsable = AbilityController.CanBeUsedNow();
            else if (_isUsable != AbilityController.CanBeUsedNow())
            {
                _isUsable = AbilityController.CanBeUsedNow();
                GameController.ChangeAbilityUsability(AbilityController);
            }
        }

        private Boolean? _isUsable = null;
    }
}
