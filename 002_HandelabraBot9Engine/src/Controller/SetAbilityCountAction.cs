/*
 * A game action that sets an ability's usable count, marks a positive count as earned this pitch,
 * and signals availability when the count moves from none to some.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class SetAbilityCountAction : GameAction
    {
        #region Properties
        public AbilityController AbilityController { get; private set; }
        public int AbilityCountValue { get; private set; }
        #endregion


        #region Constructor
        public SetAbilityCountAction(GameController gameController,
                                 AbilityController abilityController,
                                 int abilityCountValue,
                                 AbilityController abilitySource = null) : base(gameController, abilitySource) {
            this.AbilityController = abilityController;
            this.AbilityCountValue = abilityCountValue;
        }
        #endregion

        public override string ToString()
        {
            return $"[SetAbilityCountAction: AbilityController={this.AbilityController}, AbilityCountValue={this.AbilityCountValue}]";
        }

        public override void DoAction()
        {
            // Despite its name, this holds the total usable count before the change. A missing
            // value counts as zero.
            int oldUsesThisPitch = 0;

            if (this.AbilityController.Ability.TotalUsableCount.HasValue)
            {
                oldUsesThisPitch = this.AbilityController.Ability.TotalUsableCount.Value;
            }

            this.AbilityController.Ability.SetCount(this.AbilityCountValue);
            // Any positive count marks the ability earned this pitch.
            if (this.AbilityCountValue > 0)
            {
                // if selected indicate that this ability can only be used once per pitch, even if playder selects 2 as the count.
                this.AbilityController.Ability.SetEarnedThisPitch(true);
            }

            if (this.AbilityController.Ability.TotalUsableCount.HasValue)
            {
                int newUsesThisPitch = this.AbilityController.Ability.TotalUsableCount.Value;

                // Fires only on the transition from zero or less to positive. For example, 0 to 2
                // fires, while 1 to 2 and 2 to 0 do not.
                if (oldUsesThisPitch <= 0 && newUsesThisPitch > 0)
                {
                    this.AbilityController.AbilityBecomesAvailable();
                }
            }
        }
    }
}
