/*
 * Creates the AudioController from Resources when no instance exists yet. It then sets the Music
 * and Effects category volumes from saved preferences.
 */
using UnityEngine;

namespace Handelabra.Bot9.View
{
   public class AudioHelper
   {
      protected static void CreateAudioControllerIfNecessary()
      {
         if (!AudioController.DoesInstanceExist())
         {
            var accObj = Resources.Load("AudioController");
            MonoBehaviour.Instantiate(accObj);

            UpdateMusicVolumeFromPrefs();
            UpdateEffectsVolumeFromPrefs();
         }
      }

      public static void UpdateMusicVolumeFromPrefs()
      {
         UpdateVolumeFromPrefs("Music", "MusicVolume", 1.0f);
      }

      public static void UpdateEffectsVolumeFromPrefs()
      {
         UpdateVolumeFromPrefs("Effects", "EffectsVolume", 1.0f);
      }

      protected static void UpdateVolumeFromPrefs(string category, string prefsKey, float defaultValue)
      {
         CreateAudioControllerIfNecessary();

         // When no preference is saved, the volume defaults to 1.0.
         var volume = PlayerPrefsX.GetFloat(prefsKey, defaultValue);
         AudioController.SetCategoryVolume(category, volume);
      }
   }
}
