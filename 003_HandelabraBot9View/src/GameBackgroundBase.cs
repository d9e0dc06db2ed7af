/*
 * Base for the game background: a static Instance, virtual coroutine hooks that subclasses
 * override to animate activations, game actions and state changes, and a block counter that gates
 * CanGameProceed. Subclasses bracket animations with AddUIBlock and RemoveUIBlock using the same
 * reason, or wrap them in RunUIBlockingCoroutine, which does both around a nested coroutine.
 * SafelyWait polls a condition with a timeout. WillSwingOnStrike decides from the pitch type and
 * dice whether the batter is shown swinging.
 */
using System.Collections;
using System.Collections.Generic;
using Handelabra.Bot9.Engine.Controller;
using Handelabra.Bot9.Engine.Model;
using UnityEngine;

namespace Handelabra.Bot9.View
{
    public class GameBackgroundBase : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to Awake; later instances do not replace it.
        /// </summary>
        private static GameBackgroundBase _instance;
        /// <summary>
        /// Only this count decides CanGameProceed; the reasons list below is used just for logging.
        /// </summary>
        private int _blockingActionCount;
        /// <summary>
        /// Duplicate reasons are allowed and each RemoveUIBlock drops one matching entry.
        /// </summary>
        private List<string> _blockingActionReasons = new List<string>();
        /// <summary>
        /// These flags are set by subclasses and exposed read-only through the properties below.
        /// </summary>
        protected bool _isGoodJumpRunningToSecond;
        protected bool _waitingForGoodJumpDecision;
        protected bool _wildPitchRunRolls;

        public static GameBackgroundBase Instance
        {
            get { return _instance; }
        }

        public bool IsWaitingForGoodJumpDecision
        {
            get { return _waitingForGoodJumpDecision; }
        }

        public bool IsGoodJumpRunningToSecond
        {
            get { return _isGoodJumpRunningToSecond; }
        }

        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
            }
        }

        void OnDestroy()
        {
            // Clears the static reference so Instance does not point at a destroyed object.
            _instance = null;
        }

        /// <summary>
        /// Overrides that do not call base skip starting the crowd loop.
        /// </summary>
        public virtual void SetupFromGame(GameController gameController) {
            EffectsHelper.PlayCrowdLoop();
        }

        /// <summary>
        /// Default hooks do nothing and finish after one frame.
        /// </summary>
        public virtual IEnumerator AnimateActivation(Activation activation)
        {
            yield return null;
        }

        public virtual IEnumerator AnimateActivationProceeded(Activation activation)
        {
            yield return null;
        }

        public virtual IEnumerator AnimateGameAction(GameAction gameAction)
        {
            yield return null;
        }

        public virtual IEnumerator AnimateStateChange(StateController stateController, bool continuingGame)
        {
            yield return null;
        }

        public virtual void Reset() { }

        /// <summary>
        /// Returns true when the count is zero or below; a positive count logs its reasons, a
        /// negative one logs a warning.
        /// </summary>
        public bool CanGameProceed()
        {
            if (_blockingActionCount < 0) {
                Debug.LogWarningFormat("BG: Background blocking count is {0}, that shouldn't happen!", _blockingActionCount);
            } else if (_blockingActionCount > 0) {
                DebugX.LogFormatInfrequent("CanGameProceed", "BG: CanGameProceed: {0} reasons: {1}", _blockingActionCount, _blockingActionReasons.ToRecursiveString(", "));
            }
            return _blockingActionCount <= 0;
        }

        protected void AddUIBlock(string reason)
        {
            // The count rises even for a null reason, so every add must be paired with a remove.
            _blockingActionCount++;
            Debug.LogFormat("BG: AddUIBlock: {0}, blocking is now {1}", reason, _blockingActionCount);

            if (reason != null) {
                _blockingActionReasons.Add(reason);
            } else {
                Debug.LogWarning("You should pass a reason to AddUIBlock! Pass the same one to RemoveUIBlock.");
            }
        }

        protected void RemoveUIBlock(string reason)
        {
            _blockingActionCount--;
            Debug.LogFormat("BG: RemoveUIBlock: {0}, blocking is now {1}", reason, _blockingActionCount);

            if (reason != null) {
                // List.Remove drops the first equal string and does nothing if none matches.
                _blockingActionReasons.Remove(reason);
            } else {
                Debug.LogWarning("You should pass a reason to RemoveUIBlock (the same you passed to AddUIBlock)!");
            }
        }

        protected IEnumerator RunUIBlockingCoroutine(IEnumerator routine, string reason = null)
        {
            if (string.IsNullOrEmpty(reason)) {
                // Falls back to the routine's ToString text so the block still carries a reason to
                // log and to remove.
                reason = routine.ToString();
            }

            AddUIBlock(reason);
            // The block is held for the whole nested coroutine and released right after it
            // finishes.
            yield return StartCoroutine(routine);
            RemoveUIBlock(reason);
        }

        /// <summary>
        /// Waits while block returns true, for at most timeoutDuration seconds of frame time; on
        /// timeout it logs and calls Debug.Break, which pauses the editor.
        /// </summary>
        protected IEnumerator SafelyWait(float timeoutDuration, string reason, System.Func<bool> block)
        {
            var safetyTimeout = timeoutDuration;
            // The condition is checked before the first frame, so a false block returns at once
            // without waiting.
            while (block() && safetyTimeout > 0) {
                yield return null;
                safetyTimeout -= Time.deltaTime;
            }
            if (safetyTimeout < 0) {
                Debug.LogWarningFormat("BG: SafelyWait for {1} timed out, took longer than {0}.", timeoutDuration, reason);
                Debug.Break();
            }
        }
        
        protected bool WillSwingOnStrike(ThrowPitchAction tpa)
        {
            bool? didBatterSwingOverride = null;
            // A swing is not forced true here; when the batter did swing, the dice below still
            // decide.
            if (!tpa.DidBatterSwing) {
                // If the batter did not swing, force that result instead of deriving it from the dice.
                didBatterSwingOverride = false;
            }

            return WillSwingOnStrike(
                tpa.PitchType, 
                tpa.GameController.Game.ControlDie.CurrentValue, 
                tpa.GameController.Game.SwingDie.CurrentValue,
                didBatterSwingOverride
            );
        }

        /// <summary>
        /// Precedence is the explicit override, then the dice; when either roll is missing the
        /// result defaults to true.
        /// </summary>
        protected bool WillSwingOnStrike(PitchType pitchType, int? controlRoll, int? swingRoll, bool? didBatterSwing)
        {
            var willSwingOnStrike = true;

            if (didBatterSwing.HasValue) {
                willSwingOnStrike = didBatterSwing.Value;
            } else if (controlRoll.HasValue && swingRoll.HasValue) {
                switch (pitchType) {
                    case PitchType.Strike:
                        // Normal swings on every strike (did it hit or not? that's another question)
                        willSwingOnStrike = true;
                        break;
                    case PitchType.Corner:
                        // A control roll of 5 and swing roll of 3 differ by 2, so the batter
                        // swings; 6 and 2 differ by 4, so no swing.
                        var difference = Mathf.Abs(controlRoll.Value - swingRoll.Value);
                        willSwingOnStrike = difference <= 2;
                        break;
                    case PitchType.Ball:
                        // Control rolls of 1, 2, 3 or 6 give a swing and 4 or 5 do not; pitch
                        // types not listed keep the default true.
                        willSwingOnStrike = controlRoll <= 3 || controlRoll == 6;
                        break;
                }
            }

            return willSwingOnStrike;
        }
    }
}
