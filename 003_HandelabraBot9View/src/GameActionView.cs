/*
 * Base for action views. The default DidPerformAction finishes immediately. An override must call
 * FinishProcessingGameAction itself, at once or later, to hand control back to GameViewController.
 */
using Handelabra.Bot9.Engine.Controller;
using UnityEngine;

namespace Handelabra.Bot9.View
{
	public class GameActionView : MonoBehaviour
	{
		[System.NonSerialized]
		public GameViewController GameViewController;

		public virtual void WillPerformAction(GameAction action)
		{

		}

		public virtual void DidPerformAction(GameAction action)
		{
			FinishProcessingGameAction(action);
		}

		protected void FinishProcessingGameAction(GameAction action)
		{
			GameViewController.FinishProcessingGameAction(action);
		}
	}
}
