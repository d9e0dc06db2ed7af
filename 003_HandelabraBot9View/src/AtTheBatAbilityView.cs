/*
 * Keeps SimpleAbilityView's single-button behaviour unchanged; it adds nothing of its own.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.View;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
	public class AtTheBatAbilityView : SimpleAbilityView
	{
	}
}
