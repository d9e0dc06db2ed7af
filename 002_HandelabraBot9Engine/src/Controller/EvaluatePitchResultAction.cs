/*
 * Two game actions that decide a pitch's outcome. EvaluatePitchResultAction holds the pitch,
 * control and swing dice, and when performed it asks the game controller for the pitch result
 * unless one is already set. SetPitchResultAction writes a chosen result straight into such an
 * evaluation. Because the evaluation does nothing once it has a result, an ability can run it
 * early in its before-action hook and then override the result, and the later normal run keeps
 * that override.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    #region GameController

    public class EvaluatePitchResultAction : GameAction
    {
        
        public Die<PitchType?> PitchDie { get; private set; }
        public NumericalDie ControlDie { get; private set; }
        public NumericalDie SwingDie { get; private set; }
        public PitchType? PitchType { get { return PitchDie.CurrentValue; } }
        public int? Control { get { return ControlDie.CurrentValue; } }
        public int? Swing { get { return SwingDie.CurrentValue; } }
        /// <summary>
        /// This requires the control die to have a natural value; reading it while it is null
        /// throws InvalidOperationException.
        /// </summary>
        public int NaturalControl { get { return ControlDie.NaturalValue.Value; } }
        /// <summary>
        /// The setter is public so that SetPitchResultAction can override the result; any non-null
        /// value makes DoAction skip the controller.
        /// </summary>
        public PitchResult? PitchResult { get; set; }
        public bool HasBeenEvaluated { get; private set; }
        public bool IsThrowingPitch { get; private set; }

        public EvaluatePitchResultAction(GameController gameController, Die<PitchType?> pitchDie, NumericalDie control, NumericalDie swing, bool isThrowingPitch, AbilityController abilitySource = null)
            : base(gameController, abilitySource)
        {
            this.PitchDie = pitchDie;
            this.ControlDie = control;
            this.SwingDie = swing;
            this.IsThrowingPitch = isThrowingPitch;
        }

        public override void DoAction()
        {
            // The guard means a second call, or a call after a result was set from outside, leaves
            // the result unchanged. HasBeenEvaluated becomes true only when the controller
            // computed the result here.
            if (PitchResult == null)
            {
                PitchResult = this.GameController.DeterminePitchResult();
                HasBeenEvaluated = true;
            }
        }
    }

    #endregion

    #region AbilityController

    public class SetPitchResultAction : GameAction
    {
        public EvaluatePitchResultAction EvaluatePitchResultAction { get; private set; }

        public PitchResult PitchResult { get; private set; }

        public SetPitchResultAction(GameController gameController, EvaluatePitchResultAction evaluation, PitchResult pitchResult, AbilityController abilitySource)
            : base(gameController, abilitySource)
        {
            this.EvaluatePitchResultAction = evaluation;
            this.PitchResult = pitchResult;
        }

        public override void DoAction()
        {
            this.EvaluatePitchResultAction.PitchResult = this.PitchResult;
        }
    }

    #endregion
}
