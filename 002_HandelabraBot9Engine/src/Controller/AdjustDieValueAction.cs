/*
 * Game action that, when run, shifts a numerical die's value by a requested amount and records
 * what the die reports back.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class AdjustDieValueAction : GameAction
    {
        public NumericalDie Die { get; private set; }
        public int Adjustment { get; private set; }
        /// <summary>
        /// Null until DoAction runs. After that it holds whatever AdjustValue returns, kept apart
        /// from the requested Adjustment.
        /// </summary>
        public int? ActualAdjustment { get; private set; }
        public AdjustDieValueAction(GameController gameController, NumericalDie dieToAdjust, int adjustment, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            Die = dieToAdjust;
            Adjustment = adjustment;
        }

        public override void DoAction()
        {
            ActualAdjustment = Die.AdjustValue(Adjustment);
        }


    }
}
