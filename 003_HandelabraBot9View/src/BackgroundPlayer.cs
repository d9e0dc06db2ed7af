/*
 * Shared base for the background figures. Awake records the animator controller, the animator
 * speed, the start pose and the nav-mesh speeds. The figure then moves with a NavMeshAgent while
 * walk, run, idle and handedness-specific animations play. MoveToPositionWithAnimation is the main
 * path: it sets a destination, can override height from a jump curve, waits for arrival, stops the
 * agent, tweens the final rotation with DOTween and returns to idle. The speed methods scale agent
 * and animator speed together, either cumulatively or relative to the values captured in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

using Handelabra.Bot9.Engine.Model;
using DG.Tweening;

namespace Handelabra.Bot9.View
{
	public class BackgroundPlayer : MonoBehaviour
	{
		public Animator Animator;
		public AnimatorOverrideController LeftHandedOverrideController;
		[SerializeField] protected NavMeshAgent NavMeshAgent;
		public SkinnedMeshRenderer PlayerRenderer;
		public ColorLibrary MainColorLibrary;
		public ColorLibrary TrimColorLibrary;
		/// <summary>
		/// Captured in Awake so that SetHandedness can switch back from the left-handed override.
		/// </summary>
		private RuntimeAnimatorController _originalAnimatorController;
		private float _originalAnimatorSpeed;
		/// <summary>
		/// These baselines stay at zero when Awake finds no NavMeshAgent.
		/// </summary>
		private float _originalNavMeshSpeed;
		private float _originalNavMeshAngularSpeed;
		/// <summary>
		/// Home pose used by MoveToOriginalPositionWithAnimation, taken once in Awake.
		/// </summary>
		private Vector3 _originalPosition;
		private Quaternion _originalRotation;
		/// <summary>
		/// Shared curve; keys 0 to 2 are rewritten on every jumping move.
		/// </summary>
		public AnimationCurve jumpHeightCurve;
		/// <summary>
		/// The last requested target, which is recorded even when the figure is already there.
		/// </summary>
		private Vector3 _destination;

		public string IdleAnimation = "Idle";
		public string RunningAnimation = "BatterRun";
		public string WalkAnimation = "BatterWalk";

		/// <summary>
		/// Distance in world units under which a figure counts as arrived; it is used both to skip
		/// a move and to end the wait loop.
		/// </summary>
		public float DestinationEpsilon = 0.1f;
		public float RotationEpsilon = 0.1f;
		public float RunningEndRotationDuration = 0.3f;
		public float WalkingEndRotationDuration = 0.5f;

		public bool IsStopped
		{
			get
			{
				return NavMeshAgent.isStopped;
			}
		}

		public bool IsAtDestination
		{
			get
			{
				return RemainingDistance <= DestinationEpsilon;
			}
		}

		public float RemainingDistance
		{
			get
			{
				return NavMeshAgent.remainingDistance;
			}
		}

		public Vector3 Destination
		{
			get
			{
				return _destination;
			}
		}

		// Use this for initialization
		void Awake()
		{
			_originalAnimatorController = Animator.runtimeAnimatorController;
			_originalAnimatorSpeed = Animator.speed;
			_originalPosition = transform.position;
			_originalRotation = transform.rotation;
			// have to null-check because our object is sometimes stateless
			if (NavMeshAgent != null)
			{
				_originalNavMeshSpeed = NavMeshAgent.speed;
				_originalNavMeshAngularSpeed = NavMeshAgent.angularSpeed;
			}
		}

		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
		}

		protected void SetColorByPlayer(string playerIdentifier)
		{
			// Coloring is skipped when any of the three references is missing, and a material
			// whose name or player key does not match keeps its color.
			if (PlayerRenderer != null && MainColorLibrary != null && TrimColorLibrary != null)
			{
				foreach (Material material in PlayerRenderer.materials)
				{
					// Reading materials returns per-renderer instances, and Unity adds "
					// (Instance)" to their names, so the names are matched in that form.
					if (material.name == "hatColor (Instance)" && MainColorLibrary.colors.ContainsKey(playerIdentifier))
					{
						material.color = MainColorLibrary.colors[playerIdentifier];
					}
					else if (material.name == "hatTrim (Instance)" && TrimColorLibrary.colors.ContainsKey(playerIdentifier))
					{
						material.color = TrimColorLibrary.colors[playerIdentifier];
					}
				}
			}
		}

		public void SetHandedness(Handedness handedness)
		{
			// Any value other than Left restores the controller captured in Awake.
			if (handedness == Handedness.Left)
			{
				Animator.runtimeAnimatorController = LeftHandedOverrideController;
			}
			else
			{
				Animator.runtimeAnimatorController = _originalAnimatorController;
			}
		}

        public void PlayIdleAnimation()
        {
            Animator.Play(IdleAnimation);
        }

        public void AdjustSpeed(float fraction)
        {
            // Multiplies the current values, so calls compound: two calls with 0.5 leave a quarter
            // of the speed until ResetSpeed or SetSpeedPercentage is called.
            NavMeshAgent.speed *= fraction;
            NavMeshAgent.angularSpeed *= fraction;
            Animator.speed *= fraction;
        }

        public void SetSpeedPercentage(float fraction)
        {
            // Computed from the baselines every time, so 0.5 always gives half the baseline no
            // matter how often it is called.
            NavMeshAgent.speed = _originalNavMeshSpeed * fraction;
            NavMeshAgent.angularSpeed = _originalNavMeshAngularSpeed * fraction;
            Animator.speed = _originalAnimatorSpeed * fraction;
        }

        public void ResetSpeed()
        {
            SetSpeedPercentage(1.0f);
        }

        public float GetOriginalSpeed()
        {
            return _originalNavMeshSpeed;
        }

        public void SetNewSpeed(float speed)
        {
            // Replaces the agent-speed baseline, so later SetSpeedPercentage and ResetSpeed calls
            // scale from this value; the angular and animator baselines stay unchanged.
            _originalNavMeshSpeed = speed; //don't multiply by 1.5
            NavMeshAgent.speed = speed;
        }
        public IEnumerator MoveToOriginalPositionWithAnimation(bool running = false, float? jumping = null)
        {
            // Runs the move as a nested coroutine, so the caller resumes only after the full move,
            // the rotation and the idle step.
            yield return StartCoroutine(MoveToPositionWithAnimation(_originalPosition, _originalRotation, running: running, jumping: jumping));
        }

        public IEnumerator MoveToPositionWithAnimation(Transform target, bool running = false, float? jumping = null)
        {
            yield return StartCoroutine(MoveToPositionWithAnimation(target.position, target.rotation, running: running, jumping: jumping));
        }

        public IEnumerator MoveToPositionWithAnimation(Transform target, Transform lookAtTarget,
            bool running = false, float? jumping = null)
        {
            // A null rotation makes the final step turn toward the look-at point instead.
            yield return StartCoroutine(MoveToPositionWithAnimation(target.position, targetRotation: null, lookAtTarget: lookAtTarget.position, running: running, jumping: jumping));
        }

        public IEnumerator MoveToPositionWithAnimation(Vector3 targetPosition, Quaternion? targetRotation = null,
            Vector3? lookAtTarget = null, bool running = false, bool playIdleAnimationWhenComplete = true, float? jumping = null)
        {
            _destination = targetPosition;
            // A move within DestinationEpsilon skips pathing and goes straight to stopping and
            // rotating.
            if (Vector3.Distance(targetPosition, transform.position) > DestinationEpsilon)
            {
                Debug.Log("BG: MoveWithAnimation " + name + " moving to position " + targetPosition, this);
                NavMeshAgent.isStopped = false;
                NavMeshAgent.updateRotation = true; // ok for true because we don't rotate gradually anymore
                NavMeshAgent.SetDestination(targetPosition);

                // We need to wait until the navmesh gets into running state before testing for remaining distance.
                // Otherwise it bungles the calculation of when to stop.
                yield return null;

                // Reset animation.
                string animation = running ? RunningAnimation : WalkAnimation;
                Debug.Log("BG: MoveWithAnimation " + name + " playing " + animation, this);
                Animator.Play(animation);

                // sometimes clamp height
                float startTime = Time.time;
                // The value -1 marks a move with no jump, which keeps the one-second clause of the
                // wait condition false.
                float curTime = -1.0f;
                // Keys 0, 1 and 2 must exist. Key 0 gets the start height, key 2 the target
                // height, and key 1 the peak given by jumping. The curve is then sampled by
                // seconds since start.
                if (jumping.HasValue && jumpHeightCurve != null)
                {
                    Keyframe[] keys = jumpHeightCurve.keys;
                    // From y 0 to a target at y 0 with jumping 2, the curve rises to 2 at key 1
                    // and falls back to 0. Key times are not changed, so the arc's timing comes
                    // from the curve asset.
                    keys[0].value = transform.position.y;
                    keys[2].value = targetPosition.y;
                    keys[1].value = jumping.Value;
                    jumpHeightCurve.keys = keys;
                    // Recomputes the tangents of all three keys with weight 0 after their values
                    // change.
                    jumpHeightCurve.SmoothTangents(2, 0);
                    jumpHeightCurve.SmoothTangents(0, 0);
                    jumpHeightCurve.SmoothTangents(1, 0);

                    // pretend currTime was just set
                    curTime = startTime;
                }

                // Wait for navmesh agent to get to position
                while (gameObject.activeSelf && !NavMeshAgent.isStopped
                    && (
                        NavMeshAgent.remainingDistance > DestinationEpsilon
                        || (curTime > 0 && (curTime - startTime) < 1.0) // see below
                        ))
                {
                    // Height follows the curve by seconds elapsed while the agent keeps steering x
                    // and z. The loop also ends if the object is deactivated or something stops
                    // the agent.
                    if (jumping.HasValue && jumpHeightCurve != null)
                    {
                        curTime = Time.time;
                        float height = jumpHeightCurve.Evaluate(curTime - startTime);
                        Vector3 position = new Vector3(transform.position.x, height, transform.position.z);
                        transform.position = position;
                    }
                    yield return null;
                }
                // Unsure why, but sometimes we break out of this loop early with a height that
                // doesn't match where we're supposed to end. This safeguard checks that we've used
                // 1 second to traverse the arc (that's appropriate for currently jump lengths, which are
                // always about a second or so).
                // Note that curTime is only set when "jumping" is specified.

            }
            else
            {
                Debug.Log("BG: MoveWithAnimation " + name + " to position " + targetPosition + " is already there.", this);
            }

            // Reached after arrival, after an early exit from the loop or after a skipped move, so
            // the agent ends stopped in every case.
            NavMeshAgent.isStopped = true;

            // doing this to prevent "hockey puck" spinning at the end of the movement.
            NavMeshAgent.updateRotation = false;

            // Rotate if necessary.
            float rotateDuration = running ? RunningEndRotationDuration : WalkingEndRotationDuration;
            // An explicit rotation takes priority over lookAtTarget when both are given.
            if (targetRotation != null)
            {
                float angle = Quaternion.Angle(targetRotation.Value, transform.rotation);
                if (angle > RotationEpsilon)
                {
                    Debug.Log("BG: MoveWithAnimation " + name + " rotating to " + targetRotation, this);

                    // Tweens to the target's Euler angles over the run or walk duration, and the
                    // coroutine waits for the tween to finish.
                    var tween = transform.DORotate(targetRotation.Value.eulerAngles, rotateDuration);
                    Debug.Log("Tween target: " + tween.target);
                    yield return tween.WaitForCompletion();
                }
                else
                {
                    Debug.Log("BG: MoveWithAnimation " + name + " to rotation " + targetRotation + " is already there, angle = " + angle, this);
                }
            }
            else if (lookAtTarget != null)
            {
                Debug.Log("BG: MoveWithAnimation " + name + " looking at " + lookAtTarget, this);

                var tween = transform.DOLookAt((Vector3)lookAtTarget, rotateDuration);
                yield return tween.WaitForCompletion();
            }
            yield return null;

            // Idle is skipped if the agent was restarted during the rotation, for example by a new
            // move started on this figure.
            if (playIdleAnimationWhenComplete && NavMeshAgent.isStopped)
            {
                Debug.Log("BG: MoveWithAnimation " + name + " playing idle animation", this);
                PlayIdleAnimation();
            }
        }
	}
}
