/*
 * Game action that changes an ability's usable count by a signed amount. A positive amount marks
 * the ability as earned this pitch. AbilityBecomesAvailable is called when the count goes from
 * zero or below to above zero.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class AdjustAbilityCountAction : GameAction
    {
        public AbilityController AbilityController { get; private set; }
        public int Adjustment { get; private set; }

        public AdjustAbilityCountAction(GameController gameController, AbilityController abilityController, int adjustment, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            AbilityController = abilityController;
            Adjustment = adjustment;
        }

        public override void DoAction()
        {
            // A null count counts as 0 for the before-value. So an ability that goes from no count
            // to 1 triggers availability (0 to 1), while a count that is still null afterwards
            // triggers nothing.
            int origCount = 0;
            if (AbilityController.Ability.TotalUsableCount.HasValue)
                origCount = AbilityController.Ability.TotalUsableCount.Value;
            AbilityController.Ability.AdjustCount(Adjustment);
            if (Adjustment > 0)
                AbilityController.Ability.SetEarnedThisPitch(true);

            if (AbilityController.Ability.TotalUsableCount.HasValue)
            {
                int newCount = AbilityController.Ability.TotalUsableCount.Value;
                if (origCount <= 0 && newCount > 0)
                    AbilityController.AbilityBecomesAvailable();
            }
        }

        public override string ToString()
        {
            return string.Format("[AdjustAbilityCountAction: AbilityController={0}, Adjustment={1}]", AbilityController, Adjustment);
        }
    }
}
