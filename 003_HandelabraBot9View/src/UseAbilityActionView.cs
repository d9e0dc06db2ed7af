/*
 * Hides each configured object before an ability action is performed and re-activates them
 * afterward, then finishes the action at once without any animation.
 */
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;


namespace Handelabra.Bot9.View
{
	public class UseAbilityActionView : GameActionView
	{
		// Temporarily hide wrong GameObjects for bobble when using fielding abilities
		public GameObject[] ObjectsToTemporarilyHide;

		public override void WillPerformAction(GameAction action)
		{
			foreach (var obj in ObjectsToTemporarilyHide)
			{
				obj.SetActive(false);
			}
		}

		public override void DidPerformAction(GameAction action)
		{
			foreach (var obj in ObjectsToTemporarilyHide)
			{
				obj.SetActive(true);
			}
			FinishProcessingGameAction(action);
		}
	}
}
