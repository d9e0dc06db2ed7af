/*
 * Animates a die to the face it was flipped to, then finishes the action.
 */
using System.Collections;
using DiceMaster;
using Handelabra.Bot9.Engine.Controller;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    using Engine.Model;

    public class FlipDieActionView : GameActionView
    {
        public DiceBox DiceBox;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            Debug.LogFormat("FlipDieActionView DidPerformAction: {0}", action);

            StartCoroutine(AnimateFlipDie(action as FlipDieAction));
        }
        #endregion

        private IEnumerator AnimateFlipDie(FlipDieAction action)
        {
            var die = DiceBox.GetDie(action.DieToFlip.DieType);
            // SideIndex counts from zero while ShowFaceAnimated takes a one-based face, so index 0
            // shows face 1.
            var face = action.DieToFlip.SideIndex + 1;

            Debug.LogFormat("Showing face: {0} on {1}", face, action.DieToFlip);

            // A SideIndex of -1 or lower gives a face of 0 or less, which skips the animation but
            // still finishes the action.
            if (face > 0)
                yield return StartCoroutine(DiceBox.ShowFaceAnimated(die, face));

            FinishProcessingGameAction(action);
        }
    }
}
