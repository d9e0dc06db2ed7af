/*
 * Holds a score for using one ability controller, along with the pitch type, control value or
 * swing value tied to that use. Each of those three stays null when it is not supplied.
 */
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.AI
{
	public class AbilityScore : UpperDeckAIScore
	{
		public AbilityController AbilityController { get; private set; }

		public PitchType? ModifiedPitchType { get; private set; }

		public int? ModifiedControlValue { get; private set; }

		public int? ModifiedSwingValue { get; private set; }

		#region Constructor

		public AbilityScore(AbilityController abilityController, float score,
			PitchType? modifiedPitchType = null, int? modifiedControlValue = null, int? modifiedSwingValue = null):
		base(score)
		{
			AbilityController = abilityController;
			ModifiedPitchType = modifiedPitchType;
			ModifiedControlValue = modifiedControlValue;
			ModifiedSwingValue = modifiedSwingValue;
		}

		#endregion Constructor

		#region Methods

		/// <summary>
		/// Prints only the controller, so two scores that differ only in their score or modified
		/// values print alike.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[AbilityScore: AbilityController={0}]", AbilityController);
		}

		#endregion Methods
	}
}
