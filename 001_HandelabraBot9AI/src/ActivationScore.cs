/*
 * Pairs an engine Activation with its score and, optionally, the AbilityScore it came from. The
 * AbilityScore stays null when omitted, and ToString then prints it as empty.
 */
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.AI
{
	public class ActivationScore : UpperDeckAIScore
	{
		public Activation Activation { get; private set; }

		public AbilityScore AbilityScore { get; private set; }

		public ActivationScore(Activation activation, float score, AbilityScore abilityScore = null):
		base(score)
		{
			this.Activation = activation;
			this.AbilityScore = abilityScore;
		}

		public override string ToString ()
		{
			return string.Format ("[ActivationScore: Activation={0}, AbilityScore={1}]", Activation, AbilityScore);
		}
	}
}
