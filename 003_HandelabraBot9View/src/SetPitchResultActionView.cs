using UnityEngine;
using Handelabra.Bot9.Engine.Controller;


namespace Handelabra.Bot9.View
{
	/// <summary>
	/// Relies entirely on the base view for this action.
	/// </summary>
	public class SetPitchResultActionView : GameActionView
	{
		// Just getting the details of a pitch result can occur in multiple places (journal vs view, etc) - no need for an action
	}
}
