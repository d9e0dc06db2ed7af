/*
 * Lets a switch-hitting player's handedness be chosen: the view stores its pick with GiveInfo, and
 * DoActivation removes the activation from the game controller and then applies the handedness
 * only if one was given.
 */
using System;
using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.Engine.Controller
{
    public class HandednessActivation : Activation
    {
        public PlayerCardController PlayerCardController { get; private set; }
        public Handedness? Handedness { get; private set; }

        private Action<HandednessActivation> Response { get; set; }

        public HandednessActivation(GameController gameController, PlayerCardController playerCardController)
            : base(gameController, playerCardController.PlayerCard.Team, true, null)
        {
            this.PlayerCardController = playerCardController;
        }

        public void GiveInfo(Handedness handedness)
        {
            this.Handedness = handedness;
        }

        public override void DoActivation()
        {
            // Deactivation happens even when no handedness was given, so a missing GiveInfo call
            // leaves the handedness unchanged and the choice closed.
            this.GameController.Deactivate(this);
            if (Handedness.HasValue)
                this.GameController.SetHandedness(this.PlayerCardController, this.Handedness.Value);
        }
    }
}
