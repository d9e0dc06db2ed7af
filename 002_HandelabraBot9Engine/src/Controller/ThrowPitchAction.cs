/*
 * Records one thrown pitch: the constructor stores the pitcher, batter, pitch type, result and
 * whether the pitch counts as a strike, and DoAction only writes a journal entry, leaving the
 * count alone.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ThrowPitchAction : GameAction
    {
        public PitchResult PitchResult { get; private set; }
        public PitchType PitchType { get; private set; }
        public BatterCard Batter { get; private set; }
        public PitcherCard Pitcher { get; private set; }

        public bool DidBatterSwing { get; private set; }
        public bool IsStrike { get; private set; }

        /// <summary>
        /// This is set if you want a pitcher's ability to trigger on contact and also trigger during a run phase
        /// </summary>
        public bool SkipRunPhaseOnContact { get; set; }

        public ThrowPitchAction(GameController gameController, PitchType pitchType, PitchResult pitchResult, PitcherCard pitcher, BatterCard batter, bool isStrike, AbilityController abilitySource = null) : base(gameController, abilitySource)
        {
            this.PitchType = pitchType;
            this.Batter = batter;
            this.Pitcher = pitcher;
            this.IsStrike = isStrike;
            this.SetPitchResult(pitchResult);
        }

        /// <summary>
        /// Can be called again to replace the result; each call re-reads the swing die, so
        /// DidBatterSwing reflects that die at the moment of the call.
        /// </summary>
        public void SetPitchResult(PitchResult pitchResult)
        {
            this.PitchResult = pitchResult;
            // A swing die with no current value means the batter did not swing.
            this.DidBatterSwing = (this.GameController.SwingDie.CurrentValue != null);
        }

        public override void DoAction()
        {
            this.GameController.Game.Journal.RecordThrowPitchEntry(this.Pitcher, this.Batter, this.PitchResult, this.IsStrike);
        }
    }
}
