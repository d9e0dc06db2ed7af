using UnityEngine;
using Handelabra;
using System;

namespace Handelabra.Bot9.View
{
	public class EffectsHelper : AudioHelper
	{
		public static string UmpireCategory = "FemaleUmpire1";
		public static string[] AvailableUmpires = new string[] { "FemaleUmpire1", "MaleUmpire1" };

		public static void ChooseRandomUmpire(int seed)
		{
			//seed the RNG to match the seed used for the game. This helps guarantee that this umpire will be the same for all humans/clients in a networked game
			System.Random rng = new System.Random(seed);
			double randomNum = rng.NextDouble();
			// The double is narrowed to float, so an r just below 1 can round up to 1.0f and make
			// the index equal Length.
			int umpireIndex = Mathf.FloorToInt(EffectsHelper.AvailableUmpires.Length * (float)randomNum);
			EffectsHelper.UmpireCategory = EffectsHelper.AvailableUmpires[umpireIndex];
			Debug.Log("Chose random umpire: " + UmpireCategory);
		}

		#region PlayEffect
		//overloaded wrappers to play specific effects
		public static AudioObject PlayEffect(string effectID, bool allowSimultaneous = true, float volume = 1f, float delay = 0f, float randomChance=1f)
		{
			CreateAudioControllerIfNecessary();
			// With randomChance 1 it always plays. With 0.25 it plays only when Random.value <=
			// 0.25, about one call in four. This consumes Unity's global random state.
			bool shouldPlay = UnityEngine.Random.value <= randomChance;
            if (shouldPlay)
			{
				//not allow simultaneous means we will only play one effect with this id at a time
				if (allowSimultaneous || !AudioController.IsPlaying(effectID))
				{
					AudioObject effect = AudioController.Play(effectID, volume, delay);
					if (effect == null)
						Debug.LogWarning("Effect not found: " + effectID);
                    // Returns null both when the effect is missing and when it was skipped because
                    // of chance or simultaneity, so callers can't tell these cases apart.
                    return effect;
                }
			}

            return null;
		}

		public static AudioObject PlayCrowdLoop()
		{
			CreateAudioControllerIfNecessary();
			AudioObject effect = AudioController.Play("CrowdLoop");
            return effect;
		}

		public static AudioObject PlayUmpireEffect(string effect, float volume = 1f, float delay = 0f)
		{
			CreateAudioControllerIfNecessary();
			// Clip IDs take the form "<UmpireCategory>_<effect>", so each umpire category needs
			// every effect name defined.
			string umpireEffectID = string.Format("{0}_{1}", UmpireCategory, effect);
			AudioObject result = AudioController.Play(umpireEffectID, volume, delay);

			if (result == null)
				Debug.LogWarning("Effect not found: " + umpireEffectID);

			return result;
		}
		#endregion

		public static void StopEffect(string effectID, float fadeOutLength = 0f)
		{
			CreateAudioControllerIfNecessary();
			AudioController.Stop(effectID, fadeOutLength);
		}
	}
}
