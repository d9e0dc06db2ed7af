/*
 * Lets a switch hitter's side be picked with left and right buttons and reports the choice once
 * through a handler. ConfigureWithActivation enables the buttons only for the local player's team
 * and stores the handler; Complete clears it after use, so later presses do nothing until the
 * selector is configured again.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using Handelabra.Bot9.Engine.Model;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
    public class HandednessSelector : MonoBehaviour
    {
        public Button LeftButton;
        public Button RightButton;

        private Action<Handedness> _completionHandler;

        public void ConfigureWithActivation(HandednessActivation ha, Action<Handedness> completionHandler)
        {
            _completionHandler = completionHandler;
            LeftButton.interactable = ha.Team.IsLocalPlayer;
            RightButton.interactable = ha.Team.IsLocalPlayer;
        }

        public void LeftPressed()
        {
            Complete(Handedness.Left);
        }

        public void RightPressed()
        {
            Complete(Handedness.Right);
        }

        private void Complete(Handedness hand)
        {
            if (_completionHandler != null)
            {
                _completionHandler(hand);
                _completionHandler = null;
            }
        }
    }
}
