using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.AI
{
	/// <summary>
	/// Score for answering an incoming pitch with a given swing value, optionally with an ability
	/// activation and a known pitch result.
	/// </summary>
	public class BattingScore : UpperDeckAIScore
	{
		public PitchType IncomingPitchType
		{
			get
			{
				return IncomingPitchDicePair.PitchType;
			}
		}

		public int IncomingControlValue
		{
			get
			{
				return IncomingPitchDicePair.Control;
			}
		}

		public PitchDicePair IncomingPitchDicePair { get; private set; }

		public int SwingValue
		{
			get
			{
				return SwingDieResult.SwingValue;
			}
		}

		public int NaturalSwingValue
		{
			get
			{
				return SwingDieResult.NaturalSwingValue;
			}
		}

		public SwingDieResult SwingDieResult { get; private set; }

		public AbilityActivation AbilityActivation { get; set; }

		public float Probability { get; set; }

		/// <summary>
		/// Null when the outcome of this swing is not fixed.
		/// </summary>
		public PitchResult? PitchResult { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="Handelabra.Bot9.AI.BattingScore"/> class.
		/// </summary>
		/// <param name="incomingControlValue">The incoming modified control value (
		/// shifted by abilities such as Nervous/Fastball Command).</param>
		/// <param name="incomingNaturalControlValue">The original (unmodified) Control value.</param>
		/// <param name="swingValue">The modified Swing value (shifted by abilities such as
		/// Find A Hole/Foul Trouble).</param> 
		/// <param name="naturalSwingValue">The original Swing value of the die being used
		/// to swing.</param>
		/// <param name="score">The numeric score given to this option.</param>
		public BattingScore(PitchType incomingPitchType, int incomingControlValue, int incomingNaturalControlValue,
			int swingValue, int naturalSwingValue,
			PitchResult? pitchResult, float score):
			base(score)
		{
			SwingDieResult = new SwingDieResult(swingValue, naturalSwingValue);
			PitchResult = pitchResult;
			// Starts at 1 so an option counts fully until a caller sets a lower chance.
			Probability = 1f;
			// The incoming pair counts as natural only when abilities left the control value
			// unchanged; a control of 4 shifted to 5 is not natural.
			var isNatural = (incomingControlValue == incomingNaturalControlValue);
			IncomingPitchDicePair =
				new PitchDicePair(incomingPitchType, incomingControlValue, isNatural);
		}

		public override string ToString ()
		{
			return string.Format ("[BattingScore: IncomingPitchType={0} IncomingControlValue={1} SwingValue={2}, NaturalSwing={3} Score={4}]", IncomingPitchType, IncomingControlValue, SwingValue, NaturalSwingValue, Score);
		}
	}
}
