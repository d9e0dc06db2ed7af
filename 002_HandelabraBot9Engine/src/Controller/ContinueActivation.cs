/*
 * Activation that, when chosen, stops new activations in the current state and deactivates all
 * others. From construction on, it listens to the controller's deactivation event and removes
 * itself once every other activation is gone.
 */
using System;
using System.Linq;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class ContinueActivation : Activation
    {
        public ContinueActivation(GameController gameController, Team team, AbilityController abilitySource)
            : base(gameController, team, false, abilitySource)
        {
            this.GameController.OnDeactivationInvoker += DeactivateSelf;
        }

        public override void DoActivation()
        {
            GameController.CurrentStateController.AllowNewActivations = false;
            GameController.DeactivateAll(null);
        }

        void DeactivateSelf(Activation activation)
        {
            // Runs on each deactivation. It acts only when the deactivated activation is a
            // different one and no activations besides this one remain; it then unsubscribes
            // before removing itself.
            if(activation != this && GameController.CurrentActivations.Where(a => a != this).Count() == 0)
            {
                this.GameController.OnDeactivationInvoker -= DeactivateSelf;
                GameController.Deactivate(this);
            }
        }
        

        public override string ToString()
        {
            return string.Format("[ContinueActivation: Continue...]");
        }

        public override string ToFriendlyString()
        {
            return "Continue...";
        }

    }
}
