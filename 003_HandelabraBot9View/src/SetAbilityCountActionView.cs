/*
 * Declares a GameActionView subclass that only adds a public AbilityViewFactory field.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;


namespace Handelabra.Bot9.View
{
	public class SetAbilityCountActionView : GameActionView
	{
		public AbilityViewFactory AbilityViewFactory;
	}
}
