using UnityEngine;
using Handelabra.Bot9.Engine.Controller;


namespace Handelabra.Bot9.View
{
	public class UnignoreAbilityActionView : GameActionView 
	{
	}
}
