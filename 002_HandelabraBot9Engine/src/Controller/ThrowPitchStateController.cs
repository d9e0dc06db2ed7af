/*
 * Resolves the pitch once the dice are rolled. It evaluates the pitch, control and swing dice,
 * throws the pitch through GameController, and keeps the result as a state property. GetNextState
 * reads that property to send Contact to RunRolls, Crush to CrushRoll and anything else back to
 * ChoosePitchTokens. LeaveState clears the property after the base class has run.
 */
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ThrowPitchStateController : StateController
    {
        const string PitchResultProperty = "PitchResultProperty";

        public ThrowPitchStateController(GameController gameController, PhaseController phaseController, Handelabra.Bot9.Engine.Model.State state) : base(gameController, phaseController, state, null)
        {
        }
        public override void RunState(bool fromSavedGame)
        {
            if (!fromSavedGame)
            {
                // The pitch and control dice must both be set; the swing die is passed along even
                // if it has no value.
                if (Game.PitchDie.IsSet && Game.ControlDie.IsSet)
                {
                    PitchType pitchType = this.Game.PitchDie.CurrentValue.Value;
                    PitchResult? pitchResult = GameController.EvaluatePitchResults(Game.PitchDie, Game.ControlDie, Game.SwingDie, true);
                    if (pitchResult.HasValue)
                    {
                        bool isStrike = false;
                        // A foul counts as a strike only with zero or one strike already, so at
                        // Strikes 2 a Foul leaves isStrike false and never makes a third strike.
                        if (pitchResult == Model.PitchResult.Strike || (pitchResult == Model.PitchResult.Foul && this.Game.Strikes <= 1))
                            isStrike = true;
                        ThrowPitchAction throwPitchAction = this.GameController.ThrowPitch(pitchType, pitchResult.Value, this.Game.ActivePitcher, this.Game.ActiveBatter, isStrike);
                        // Stores the action's PitchResult rather than the local value, so whatever
                        // result the action holds after ThrowPitch returns is what chooses the
                        // next state.
                        SetProperty(ThrowPitchStateController.PitchResultProperty, throwPitchAction.PitchResult);
                    }
                }
                else
                {
                    Log.Warning("At least one die didn't have a value, so ThrowPitch could not evaluate the results!");
                }
            }
        }

        public override Model.StateType? GetNextState()
        {
            PitchResult? pitchResult = GetPropertyPitchResult(ThrowPitchStateController.PitchResultProperty);
            if (pitchResult.HasValue)
            {
                if (pitchResult == PitchResult.Contact)
                {
                    return StateType.RunRolls;
                }
                else if (pitchResult == PitchResult.Crush)
                {
                    return StateType.CrushRoll;
                }
            }
            // Reached when no result is stored, or when the result is anything other than Contact
            // or Crush.
            return StateType.ChoosePitchTokens;
        }

        public override void LeaveState(Controller.StateController nextState)
        {
            base.LeaveState(nextState);
            // Cleared so the next pass through this state starts without the previous pitch's
            // result.
            ClearProperty(ThrowPitchStateController.PitchResultProperty);
        }

        public override string ToString()
        {
            return string.Format("The Batter then compares the Swing Roll (with any Abilities) to the Pitcher’s Pitch and Control dice rolls.");
        }
    }
}
