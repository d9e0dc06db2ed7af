/*
 * Base for activation views. The virtual hooks do nothing by default, and subclasses call
 * ProceedWithActivation to continue an activation.
 */
using System;
using UnityEngine;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
	public class ActivationView : MonoBehaviour
	{
		[NonSerialized]
		public GameViewController GameViewController;

        public virtual void Activate(Activation activation)
		{
		}
		
		public virtual bool Deactivate(Activation activation)
		{
		   return true;
		}

        public virtual void UpdateDisplay(Activation activation)
		{
        }
        protected void ProceedWithActivation( Activation activation )
        {
            // In a multiplayer room the activation is sent to the remote handler first, then
            // proceeds locally and is reported to GameViewController.
            if( MultiplayerManager.IsInRoom )
            {
                MultiplayerManager.Instance.RemoteActivationHandler.SendActivationInfo( activation );
            }

            activation.Proceed();
            GameViewController.ProceededWithActivation( activation );
        }
    }
}
