/*
 * Turns the adjusted die to its new current value and reports the action finished only after that
 * animation completes.
 */
using System.Collections;
using DiceMaster;
using Handelabra.Bot9.Engine.Controller;

namespace Handelabra.Bot9.View
{
    using Engine.Model;

    public class AdjustDieValueActionView : GameActionView
    {
        public DiceBox DiceBox;

        #region Overrides of GameActionView
        public override void DidPerformAction(GameAction action)
        {
            var ada = action as AdjustDieValueAction;

            // Completion is left to the coroutine, so the view controller waits until the die has
            // turned.
            StartCoroutine(TurnDie(ada));
        }
        #endregion

        private IEnumerator TurnDie(AdjustDieValueAction action)
        {
            var die = DiceBox.GetDie(action.Die.DieType);

            // Control pauses here until the nested face animation ends, so
            // FinishProcessingGameAction runs afterwards.
            yield return StartCoroutine(DiceBox.ShowFaceAnimated(die, action.Die.CurrentValue.Value));

            FinishProcessingGameAction(action);
        }
    }
}
