namespace Handelabra.Bot9.AI
{
	/// <summary>
	/// Common base for every AI option score, letting different kinds of options be compared by
	/// Score.
	/// </summary>
	public abstract class UpperDeckAIScore
	{
		/// <summary>
		/// Gets or sets the score.
		/// </summary>
		/// <value>The score.</value>
		public float Score { get; set; }

		public UpperDeckAIScore(float score)
		{
			Score = score;
		}

	}
}
