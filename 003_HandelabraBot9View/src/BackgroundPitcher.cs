/*
 * Configures a background pitcher from its card the same way the batter is configured: handedness,
 * object name and hat colors. It also exposes the ball object and plays the wind-up, throw and
 * recovery states. Each Play coroutine waits only one frame, so any pacing between wind-up and
 * throw must come from the caller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	public class BackgroundPitcher : BackgroundPlayer
	{
		[System.NonSerialized] private PitcherCard _card;
		public GameObject Ball;

		public string WindUpAnimation = "PitcherRightWindUp";
		public string ThrowAnimation = "PitcherRightThrow";
		public string RecoveryAnimation = "PitcherRightRecovery";

		public PitcherCard Card
		{
			get
			{
				return _card;
			}
		}

		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
		}

		public void ConfigureWithCard(PitcherCard card)
		{
			// Card stays null until this runs.
			_card = card;
			if (card.ActiveHandedness.HasValue)
			{
				SetHandedness(card.ActiveHandedness.Value);
			}
			name = "Pitcher " + card.Identifier;
			SetColorByPlayer(card.Identifier);
		}

		public void ShowBall(bool show)
		{
			Ball.SetActive(show);
		}
			

		public IEnumerator PlayWindUpAnimation()
		{
			Animator.Play(WindUpAnimation);

			yield return null;
		}

		public IEnumerator PlayThrowAnimation()
		{
			Animator.Play(ThrowAnimation);

			yield return null;
		}

		public IEnumerator PlayRecoveryAnimation()
		{
			Animator.Play(RecoveryAnimation);

			yield return null;
		}
	}
}
