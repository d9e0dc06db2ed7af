/*
 * Shows SimpleAbilityView's single button, adding no behaviour.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;
using UnityEngine.UI;

namespace Handelabra.Bot9.View
{
	public class SpitballAbilityView : SimpleAbilityView
	{

    }
}
