/*
 * Moves base runners and the batter around the bases for one play and writes the outcome to the
 * journal. DoAction picks one of two moves by reason: most reasons shift every runner one base per
 * step for NumberOfBases steps, while RunnerOutBatterAdvance, FourBalls and HitByPitch only push
 * the runners forced along by the batter taking first. Runners leaving third are collected as
 * scorers, which gives NumberOfRunsScored. The journal entry gets the batter as it was before the
 * move, the bases after it, and whether the play counts as a hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class AdvanceRunnersAction : GameAction
    {
        public AdvanceRunnersReason AdvanceRunnersReason { get; private set; }
        public int NumberOfBases { get; private set; }
        public int NumberOfRunsScored { 
            get
            {
                return BattersThatScoredARun.Count();
            }
        }
        /// <summary>
        /// When false, the full-advance branch does not put the batter on first, so only the
        /// existing runners move; the forced-advance branch places the batter either way.
        /// </summary>
        public bool IsBatterRunning { get; private set; }

        /// <summary>
        /// Filled only during DoAction, in the order the runners crossed home plate.
        /// </summary>
        private List<BatterCard> _scoringBatters;
        public IEnumerable<BatterCard> BattersThatScoredARun { get { return _scoringBatters; } }

        public PitcherCard PitcherCard { get; private set; }
        public bool IsHit { get; private set; }

        public AdvanceRunnersAction(GameController gameController, AdvanceRunnersReason reason, int numberOfBases, bool isBatterRunning, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            this.AdvanceRunnersReason = reason;
            this.NumberOfBases = numberOfBases;
            this._scoringBatters = new List<BatterCard>();
            this.IsBatterRunning = isBatterRunning;
        }

        public override void DoAction()
        {
            // Captured before any base changes, so the journal names the batter of this play.
            BatterCard BatterCard = this.GameController.ActiveBatterCardController.BatterCard;
            // For a HitAndRun, the batter won't always be a runner.  

            bool hasBatterBeenPlaced = false;

            if (ShouldAdvanceAllRunners())
            {
                // Each pass moves third home, then second to third, then first to second, so no
                // runner is overwritten. The batter enters first on the first pass and then moves
                // with the others: with NumberOfBases 2 and a runner on first, pass 1 puts the
                // runner on second and the batter on first, and pass 2 puts them on third and
                // second.
                for (int totalBaseRunCount = 0; totalBaseRunCount < NumberOfBases; totalBaseRunCount++)
                {
                    if (this.GameController.Game.ThirdBaseRunner != null)
                    {
                        this._scoringBatters.Add(this.GameController.Game.ThirdBaseRunner);
                        this.GameController.Game.ThirdBaseRunner = null;
                    }
                    if (this.GameController.Game.SecondBaseRunner != null)
                    {
                        this.GameController.Game.ThirdBaseRunner = this.GameController.Game.SecondBaseRunner;
                        this.GameController.Game.SecondBaseRunner = null;
                    }
                    if (this.GameController.Game.FirstBaseRunner != null)
                    {
                        this.GameController.Game.SecondBaseRunner = this.GameController.Game.FirstBaseRunner;
                        this.GameController.Game.FirstBaseRunner = null;
                    }
                    // The IsOnBase check keeps a batter who is already a runner from being placed
                    // a second time.
                    if (IsBatterRunning && !hasBatterBeenPlaced && !this.GameController.IsOnBase(GameController.Game.ActiveBatter))
                    {
                        this.GameController.Game.FirstBaseRunner = GameController.Game.ActiveBatter;
                        hasBatterBeenPlaced = true;
                    }
                }
            }
            else
            {
                // Forced advance: a runner moves only if every base behind them is occupied. With
                // runners on first and third, the first-base runner goes to second, third stays,
                // and no run scores; with the bases loaded, the third-base runner scores.
                if (this.GameController.Game.FirstBaseRunner != null)
                {
                    if (this.GameController.Game.SecondBaseRunner != null)
                    {
                        if (this.GameController.Game.ThirdBaseRunner != null)
                        {
                            this._scoringBatters.Add(this.GameController.Game.ThirdBaseRunner);
                            this.GameController.Game.ThirdBaseRunner = null;        
                        }
                        this.GameController.Game.ThirdBaseRunner = this.GameController.Game.SecondBaseRunner;
                        this.GameController.Game.SecondBaseRunner = null;
                    }
                    this.GameController.Game.SecondBaseRunner = this.GameController.Game.FirstBaseRunner;
                    this.GameController.Game.FirstBaseRunner = null;
                }
                // Placed unconditionally, so hasBatterBeenPlaced is always true on this path.
                this.GameController.Game.FirstBaseRunner = this.GameController.Game.ActiveBatter;
                hasBatterBeenPlaced = true;
            }

            // Slot 0 is null so that slots 1 to 3 line up with first, second and third base; any
            // scorers follow from slot 4 on.
            List<BatterCard> resultList = new List<BatterCard> { null, this.GameController.Game.FirstBaseRunner, this.GameController.Game.SecondBaseRunner, this.GameController.Game.ThirdBaseRunner };
            resultList.AddRange(BattersThatScoredARun);

            // A hit needs both the batter placed in this action and a hit-type reason; FourBalls
            // and HitByPitch place the batter but leave IsHit false.
            IsHit = false;
            if (hasBatterBeenPlaced)
            {
                if (this.AdvanceRunnersReason == AdvanceRunnersReason.HitAndRun || this.AdvanceRunnersReason == AdvanceRunnersReason.Single
                    || this.AdvanceRunnersReason == AdvanceRunnersReason.Double || this.AdvanceRunnersReason == AdvanceRunnersReason.UnopposedRunRoll
                    || this.AdvanceRunnersReason == AdvanceRunnersReason.AutomaticSingle || this.AdvanceRunnersReason == AdvanceRunnersReason.HomeRun)
                {
                    IsHit = true;
                }
            }  
            this.PitcherCard = this.GameController.Game.ActivePitcher;
            this.GameController.Game.Journal.RecordAdvanceRunnersJournalEntry(this.AdvanceRunnersReason, BatterCard, resultList, this.PitcherCard, this.IsHit, NumberOfRunsScored);           
        }

        /// <summary>
        /// The three listed reasons take the forced-advance branch; every other reason takes the
        /// full advance.
        /// </summary>
        private bool ShouldAdvanceAllRunners()
        {
            return this.AdvanceRunnersReason != AdvanceRunnersReason.RunnerOutBatterAdvance && AdvanceRunnersReason != AdvanceRunnersReason.FourBalls && AdvanceRunnersReason != AdvanceRunnersReason.HitByPitch;
        }
    }
}
