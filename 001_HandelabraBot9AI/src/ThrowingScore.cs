/*
 * Scores one pitch choice, a pitch type with a control value, and carries that choice's outcome
 * probabilities and an optional ability activation.
 */
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.AI
{
	public class ThrowingScore : UpperDeckAIScore
	{
		public PitchDicePair PitchDicePair { get; private set; }

		public PitchType PitchType
		{
			get
			{
				return PitchDicePair.PitchType;
			}
		}

		public int ControlValue
		{
			get
			{
				return PitchDicePair.Control;
			}
		}

		public AbilityActivation AbilityActivation { get; set; }

		public float Probability { get; set; }

		public PitchResultProbabilities PitchResultProbabilities { get; set; }

		public ThrowingScore(PitchType pitchType, int controlValue, float score, PitchResultProbabilities probabilities):
		base(score)
		{
			// The pair is always marked natural because only one control value is taken, whereas
			// the batting score compares a modified value with a natural one.
			PitchDicePair = new PitchDicePair(pitchType, controlValue, true);
			Probability = 1f;
			PitchResultProbabilities = probabilities;
		}

		public override string ToString ()
		{
			return string.Format ("[ThrowingScore: PitchType={0}, ControlValue={1}, Score={2}, AbilityActivation={3}]", PitchType, ControlValue, Score, AbilityActivation);
		}
	}
}
