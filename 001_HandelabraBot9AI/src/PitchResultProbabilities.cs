/*
 * Carries one probability per pitch outcome: strike, ball, contact, crush, foul and advance. The
 * empty constructor leaves every one at zero, and callers set them individually.
 */
namespace Handelabra.Bot9.AI
{
	public class PitchResultProbabilities
	{
		public float StrikeProbability { get; set; }

		public float BallProbability { get; set; }

		public float ContactProbability { get; set; }

		public float CrushProbability { get; set; }

		public float FoulProbability { get; set; }

		public float AdvanceProbability { get; set; }

		/// <summary>
		/// Recomputed on each read and never normalized, so nothing forces the parts to sum to 1.
		/// For example, Strike 0.3, Ball 0.2 and Contact 0.4 with the rest at zero give 0.9.
		/// </summary>
		public float TotalProbability
		{
			get
			{
				return StrikeProbability + BallProbability + ContactProbability + CrushProbability +
					FoulProbability + AdvanceProbability;
			}
		}

		#region Constructor

		public PitchResultProbabilities ()
		{
		}

		#endregion Constructor

		#region Methods

		public override string ToString ()
		{
			return string.Format(
				"[PitchResultProbabilities: Strike={0}, Ball={1}, Contact={2}, Crush={3}, Foul={4}, Advance={5}, Total={6}]",
				StrikeProbability, BallProbability, ContactProbability, CrushProbability, FoulProbability, AdvanceProbability, TotalProbability
			);
		}

		#endregion Methods
	}
}
