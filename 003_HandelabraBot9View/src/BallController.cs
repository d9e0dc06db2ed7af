/*
 * Moves a ball toward a target every frame at a set speed and spins it as it goes. The path is
 * either a straight line or a ground path whose height comes from a curve. SetTarget records the
 * start and target positions and can build the arc, and the distance helpers report progress in 3D
 * or on the ground plane. Speed changes either compound on the current speed or scale a baseline
 * that SetSpeed replaces.
 */
using UnityEngine;
using DG.Tweening;

namespace Handelabra.Bot9.View
{
	public class BallController : MonoBehaviour
	{
		public float defaultSpeed = 10f;
		public float speed = 10f;
		public float spinX = 0f;
		public float spinY = 0f;
		public float spinZ = 0f;
		private Vector3 _targetPosition;
		private Vector3 _originalPosition;
		private float _originalSpeed;
		public bool ContinuePastHalfway = false;
		public bool usingVerticalCurve = false;
		public AnimationCurve verticalCurve;

		void Start()
		{
			usingVerticalCurve = false;
			// A zero inspector speed falls back to defaultSpeed as the baseline, but speed itself
			// stays zero until a percentage or a reset is applied.
			if (speed != 0)
			{
				_originalSpeed = speed;
			}
			else
			{
				_originalSpeed = defaultSpeed;
			}
		}

		public void SetSpeed(float newSpeed)
		{
			speed = newSpeed;
			_originalSpeed = newSpeed;
		}

		public void SetSpeedPercentage(float speedPercentage)
		{
			speed = _originalSpeed * speedPercentage;
		}

		public void SetTarget(Vector3 target, float? useVerticalCurve = null)
		{
			Debug.LogFormat("BG: Ball SetTarget {0} vertical {1}", target, useVerticalCurve);
			usingVerticalCurve = false;
			_targetPosition = target;
			// The start point is recorded here so that TotalDistanceToTarget and the arc measure
			// from where the ball was at this call.
			_originalPosition = transform.position;
			if (useVerticalCurve != null)
			{
				SetupVerticalCurve(useVerticalCurve.Value);
			}
		}

		public Vector3 GetTarget()
		{
			return _targetPosition;
		}

		public float DistanceToTarget()
		{
			return Vector3.Distance(transform.position, _targetPosition);
		}

		public float DistanceToTarget2D()
		{
			Vector2 destination = new Vector2(_targetPosition.x, _targetPosition.z);
			Vector2 position = new Vector2(transform.position.x, transform.position.z);
			return Vector2.Distance(destination, position);
		}

		public float TotalDistanceToTarget()
		{
			return Vector3.Distance(_originalPosition, _targetPosition);
		}

		public float TotalDistanceToTarget2D()
		{
			Vector2 destination = new Vector2(_targetPosition.x, _targetPosition.z);
			Vector2 position = new Vector2(_originalPosition.x, _originalPosition.z);
			return Vector2.Distance(destination, position);
		}

		public void AdjustSpeed(float fraction)
		{
			speed *= fraction;
		}
			
		public void ResetSpeed()
		{
			speed = _originalSpeed;
		}

		private void SetupVerticalCurve(float heightFactor)
		{
			Keyframe[] keys = verticalCurve.keys;
			// Key 0 takes the target height and key 2 the start height, because Update samples the
			// curve by the remaining fraction, which shrinks toward 0 as the ball nears the
			// target.
			keys[0].value = _targetPosition.y;
			keys[2].value = transform.position.y;
			// The peak grows with the total distance: 20 units with heightFactor 0.1 gives 1 + 2 =
			// 3.
			keys[1].value = 1.0f + TotalDistanceToTarget() * heightFactor;
			verticalCurve.keys = keys;
			verticalCurve.SmoothTangents(2, 0);
			verticalCurve.SmoothTangents(0, 0);
			verticalCurve.SmoothTangents(1, 0);
			usingVerticalCurve = true;
		}

		void Update()
		{
			float step = speed * Time.deltaTime; // calculate distance to move
			Vector3 position;
			if (usingVerticalCurve)
			{
				Vector2 position2d = new Vector2(transform.position.x, transform.position.z);
				Vector2 target2d = new Vector2(_targetPosition.x, _targetPosition.z);
				Vector2 newPosition2d =
					Vector2.MoveTowards(position2d, target2d, step);
				// Remaining ground distance divided by the total 3D distance, taken before this
				// frame's step. A target 10 units away horizontally at the same height gives 1.0
				// at the start and 0.5 halfway.
				float currentFraction = (Vector2.Distance(position2d, target2d) / TotalDistanceToTarget());
				// With no distance the fraction is forced to 1, the start end of the curve.
				if (TotalDistanceToTarget() <= 0)
				{
					// avoid div by 0
					currentFraction = 1.0f;
				}
				float currentHeight = verticalCurve.Evaluate(currentFraction);
				position = new Vector3(newPosition2d.x, currentHeight, newPosition2d.y);
			}
			else
			{
				position = Vector3.MoveTowards(transform.position, _targetPosition, step);
			}
			transform.position = position;
			// Spin is in degrees per second around each local axis.
			transform.Rotate(spinX * Time.deltaTime, spinY * Time.deltaTime, spinZ * Time.deltaTime);
		}

	}
}
