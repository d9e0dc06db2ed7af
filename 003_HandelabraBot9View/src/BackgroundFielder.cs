/*
 * Plays named animator states for a background fielder. Each coroutine starts its state and yields
 * one frame, so a caller waiting on it resumes on the next frame, not when the animation ends.
 * Movement, speed and idle handling come from BackgroundPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

using Handelabra.Bot9.Engine.Model;
using DG.Tweening;

namespace Handelabra.Bot9.View
{
	public class BackgroundFielder : BackgroundPlayer
	{
		public string SlideAnimation = "FielderSlide";
		public string JumpAnimation = "FielderJump";
		public string WinAnimation = "FielderAfterSlideJump";
		public string LoseAnimation = "FielderAfterSlideHeadshake";


		// Use this for initialization
		void Start()
		{
		}

		// Update is called once per frame
		void Update()
		{
		}

		public IEnumerator PlaySlideAnimation()
		{
			Animator.Play(SlideAnimation);

			yield return null;
		}

		public IEnumerator PlayJumpAnimation()
		{
			Animator.Play(JumpAnimation);

			yield return null;
		}

		public IEnumerator PlayWinAnimation()
		{
			Animator.Play(WinAnimation);

			yield return null;
		}

		public IEnumerator PlayLoseAnimation()
		{
			Animator.Play(LoseAnimation);

			yield return null;
		}
	}
}
