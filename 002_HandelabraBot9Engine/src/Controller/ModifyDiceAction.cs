/*
 * Game actions for the count: one raises strikes, the other raises outs and records who was out.
 * IncreaseOutsAction captures the active batter and pitcher when it is built, then in DoAction
 * raises the out count, works out which base the out player was heading for, and writes the out to
 * the journal.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class IncreaseStrikesAction : GameAction
    {
        public IncreaseStrikesAction(GameController gameController, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
        }

        public override void DoAction()
        {
            this.GameController.Game.IncreaseStrikes();
        }
    }

    public class IncreaseOutsAction : GameAction
    {
        public OutReason OutReason { get; private set; }
        public BatterCard RunnerOut { get; private set; }
        public Base? BaseTheyWereRunningTo { get; private set; }
        public PitcherCard PitcherCard { get; private set; }
        public BatterCard BatterCard { get; private set; }

        /// <summary>
        /// A named runner takes priority; with no runner, the batter at the plate is the one who is
        /// out.
        /// </summary>
        public BatterCard OutCard {
            get
            {
                if (RunnerOut != null)
                    return RunnerOut;
                return BatterCard;
            }
        }

        public IncreaseOutsAction(GameController gameController, OutReason outReason, BatterCard runnerOut = null, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            this.OutReason = outReason;
            this.RunnerOut = runnerOut;
            // Taken at construction, so the journal names the batter and pitcher who were active
            // when the out was created, even if they change before DoAction runs.
            this.BatterCard = GameController.ActiveBatterCardController.BatterCard;
            this.PitcherCard = GameController.ActivePitcherCardController.PitcherCard;
        }

        public override void DoAction()
        {
            this.GameController.Game.IncreaseOuts();

            BatterCardController batterCardController = (BatterCardController)this.GameController.FindCardController(this.OutCard);
            // Steal outs leave BaseTheyWereRunningTo null. A runner on base is taken as heading
            // for the next base, so a runner on second gets third. A player not on base gets first
            // only for a fielding out; other reasons leave it null.
            if (OutReason != OutReason.Steal)
            {
                if (batterCardController.IsOnBase)
                {
                    Base baseTheyAreOn = batterCardController.GetBaseThisRunnerIsOn.Value;
                    if (baseTheyAreOn == Base.FirstBase)
                        BaseTheyWereRunningTo = Base.SecondBase;
                    else if (baseTheyAreOn == Base.SecondBase)
                        BaseTheyWereRunningTo = Base.ThirdBase;
                    else if (baseTheyAreOn == Base.ThirdBase)
                        BaseTheyWereRunningTo = Base.HomePlate;
                }
                else if (OutReason == OutReason.FieldingOut)
                {
                    BaseTheyWereRunningTo = Base.FirstBase;
                }
            }
            this.GameController.Game.Journal.RecordOutJournalEntry(this.OutReason, this.OutCard, this.BatterCard, this.BaseTheyWereRunningTo, this.PitcherCard);
        }
    }
}
