using UnityEngine;
using Handelabra;

namespace Handelabra.Bot9.View
{
	public class MusicHelper : AudioHelper
	{
		//return true if it was successfully playing/started playing
		public static bool EnsureMusicIsPlaying(string musicID)
		{
			CreateAudioControllerIfNecessary();

			// ok is false only when a requested music ID fails to start; matching music that is
			// already playing counts as success.
			bool ok = true;
			AudioObject playing = AudioController.GetCurrentMusic();
			float fadeInTime = 1f;
			float fadeOutTime = 0f;

			bool shouldPlay = true;
			if (playing != null)
			{
				if (playing.audioID == musicID)
				{
					shouldPlay = false;
				}
				else
				{
					// The old track fades over 2 s, and that same time is passed as the new
					// track's fadeOutTime.
					AudioController.StopCategory("Music", GameConstants.MusicFadeOutTime);
					fadeOutTime = GameConstants.MusicFadeOutTime;
				}
			}
				
			if (shouldPlay)
			{
				playing = AudioController.PlayMusic(musicID, fadeInTime, fadeOutTime);
				if (playing == null)
				{
					Debug.LogWarning("Couldn't play music: " + musicID);
					ok = false;
				}
			}

			return ok;
		}

		public static bool EnsureMainMenuMusicIsPlaying(bool? useVocals = null)
		{
			CreateAudioControllerIfNecessary();

			bool ok = true;

			float fadeInTime = 1f;
			float fadeOutTime = 0f;
			string mainMenuMusicID = "MainMenu-Full-Instrumental";

			AudioObject playing = AudioController.GetCurrentMusic();
			// With nothing playing, the full track starts. Otherwise, with useVocals unset, any
			// current clip whose name contains "MainMenu" is left alone.
			bool playFull = (playing == null);
			bool playIntro = false;
            bool stopCurrent = false;
			string mainMenuLoop = mainMenuMusicID;

			if (useVocals.HasValue)
			{
				mainMenuMusicID = useVocals.Value ? "MainMenu-Full-Vocals" : "MainMenu-Full-Instrumental";
				string mainMenuLoopMusicID = useVocals.Value ? "MainMenu-Loop-Vocals" : "MainMenu-Loop-Instrumental";
				string wrongMainMenuLoopMusicID = !useVocals.Value ? "MainMenu-Loop-Vocals" : "MainMenu-Loop-Instrumental";

				mainMenuLoop = mainMenuMusicID;

				if (playing != null)
				{
					if (playing.audioID == mainMenuMusicID)
					{
						//already playing right music, do nothing
						playFull = false;
						playIntro = false;
					}
					else if (playing.subItem.Clip.name == "MainMenu-Intro")
					{
						//playing correct intro, but loop may change from vocals to instrumental
						playFull = false;
						playIntro = true;
					}
					else if (playing.subItem.Clip.name == wrongMainMenuLoopMusicID)
					{
						//playing wrong loop 
						//NOTE: Garbage logic because you can't check against the audioID as this is for a type of file being played.
						playFull = false;
						playIntro = true;
						mainMenuLoop = mainMenuLoopMusicID;
					}
					else if (playing.audioID == mainMenuLoopMusicID)
					{
						//playing correct loop (can't be at intro time), could be different than desired value for useVocals if the scene just changed
						playFull = false;
						playIntro = false;
					}
					else
					{
						//playing something wrong, stop it and then play the right thing
						playFull = true;
						playIntro = false;
						stopCurrent = true;
					}
				}
			}
			else if (playing != null)
			{
				if (!playing.subItem.Clip.name.Contains("MainMenu"))
				{
					playFull = true;
					stopCurrent = true;
				}
			}

			if (playFull)
			{
				if (stopCurrent)
				{
					AudioController.StopCategory("Music", GameConstants.MusicFadeOutTime);
					fadeOutTime = GameConstants.MusicFadeOutTime;
				}

				playing = AudioController.PlayMusic(mainMenuMusicID, fadeInTime, fadeOutTime);
				if (playing == null)
				{
					Debug.LogWarning("Couldn't play music: " + mainMenuMusicID);
					ok = false;
				}

			}
			else if (playIntro)
			{
				// Queues the loop to start as the intro ends: its remaining audio time plus the
				// crossfade. This relies on playing being non-null, which holds because playIntro
				// is set only when music is playing.
				float introDuration = playing.audioTime + AudioController.Instance.musicCrossFadeTime;
				playing = AudioController.PlayMusic(mainMenuLoop, fadeInTime, fadeOutTime, introDuration);
				if (playing == null)
				{
					// This warning names the full-track ID even though the loop ID failed.
					Debug.LogWarning("Couldn't play music: " + mainMenuMusicID);
					ok = false;
				}
			}
				

			return ok;
		}

		public static void StopMusicAndEffects(bool fadeOut = true)
		{
			CreateAudioControllerIfNecessary();
			float fadeLength = fadeOut ? GameConstants.MusicFadeOutTime : 0f;
			AudioController.StopAll(fadeLength);
		}

		public static void StopMusic(bool fadeOut = true)
		{
			CreateAudioControllerIfNecessary();
			float fadeLength = fadeOut ? GameConstants.MusicFadeOutTime : 0f;
			AudioController.StopCategory("Music", fadeLength);
		}
	}
}
