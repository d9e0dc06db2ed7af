/*
 * Drives a batter figure in the background scene. ConfigureWithCard stores the card, picks the
 * animator controller for the card's handedness, renames the object and tints the hat. Each Play
 * coroutine starts a named animator state and waits a fixed time, and some then hide the bat or
 * turn off the stars effect. Nothing is played until a caller iterates the coroutine, normally
 * through StartCoroutine or by yielding on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

using Handelabra.Bot9.Engine.Model;

namespace Handelabra.Bot9.View
{
	public class BackgroundBatter : BackgroundPlayer
	{
		/// <summary>
		/// Not serialized, so it is only set at runtime through ConfigureWithCard, and Card returns
		/// null before that call.
		/// </summary>
		[System.NonSerialized] private BatterCard _card;
		public GameObject Bat;
		public GameObject StarsParticles;

		public string ContactAnimation = "BatterRightHit";
		public string CrushAnimation = "BatterRightCrush";
		public string FoulAnimation = "BatterRightHit";
		public string HitByPitchAnimation = "BatterHitByPitch";
		public string SwingAnimation = "BatterRightSwing";
		public string HeadShakeAnimation = "BatterHeadShake";
		public string SlideAnimation = "BatterSlide";
		public string StrikeAnimation = "BatterStrike";

		public BatterCard Card
		{
			get
			{
				return _card;
			}
		}

		// Use this for initialization
		void Start()
		{
			// The stars start hidden, and PlayHitByPitchAnimation shows them only during its
			// two-second wait.
			StarsParticles.SetActive(false);
		}

		// Update is called once per frame
		void Update()
		{
		}

		public void SetLayer(int layer)
		{
			gameObject.layer = layer;
			// Passing true includes inactive children, so a hidden bat or stars object also moves
			// to the new layer; the array also holds this object's own transform.
			Transform[] children = GetComponentsInChildren<Transform>(true);
			foreach(Transform child in children)
			{
				child.gameObject.layer = layer;
			}
		}

		public void ConfigureWithCard(BatterCard card)
		{
			_card = card;
			// With no active handedness the animator controller is left untouched, so an earlier
			// left-handed setting stays in place.
			if (card.ActiveHandedness.HasValue)
			{
				SetHandedness(card.ActiveHandedness.Value);
			}
			name = "Batter " + card.Identifier;
			SetColorByPlayer(card.Identifier);
		}

		public void ShowBat(bool show)
		{
			Bat.SetActive(show);
		}

		public IEnumerator PlayContactAnimation()
		{
			Animator.Play(ContactAnimation);
			yield return new WaitForSeconds(0.5f);
			// The bat disappears half a second after the contact state starts.
			Bat.SetActive(false);
		}

		public IEnumerator PlayCrushAnimation()
		{
			Animator.Play(CrushAnimation);
			yield return new WaitForSeconds(5.0f);
			Bat.SetActive(false);
		}

		public IEnumerator PlayFoulAnimation()
		{
			Animator.Play(FoulAnimation);

			yield return null;
		}

		public IEnumerator PlayHitByPitchAnimation()
		{
			Animator.Play(HitByPitchAnimation);
			StarsParticles.SetActive(true);
			yield return new WaitForSeconds(2.0f);
			StarsParticles.SetActive(false);
			Bat.SetActive(false);
		}

		public IEnumerator PlayStrikeAnimation()
		{
			Animator.Play(StrikeAnimation);
			yield return new WaitForSeconds(2.0f);
		}

		public IEnumerator PlaySlideAnimation()
		{
			Animator.Play(SlideAnimation);

			yield return null;
		}

		public IEnumerator PlaySwingAnimation(Location location, bool start = true)
		{
			// The state name is built from the location and phase rather than from SwingAnimation:
			// a location whose text is L with start false plays BatterRightSwingLEnd.
			string name = string.Format("BatterRightSwing{0}{1}", location.ToString(),
				start ? "Start" : "End");
			Animator.Play(name);
			yield return new WaitForSeconds(0.4f);
		}
	}
}
