/*
 * Holds an ability view factory but overrides nothing, so the action finishes at once.
 */
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
	public class AdjustAbilityCountActionView : GameActionView
	{
		public AbilityViewFactory AbilityViewFactory;
	}
}
