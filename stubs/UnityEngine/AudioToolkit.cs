// Stands in for the audio toolkit (AudioController, AudioObject): always present and silent, so nothing plays.
using UnityEngine;

public class AudioSubItem
{
    public AudioClip Clip;
}

public class AudioObject : MonoBehaviour
{
    public string audioID { get; internal set; }
    public float audioTime { get; set; }
    public float clipLength { get { return 0f; } }
    public AudioSubItem subItem { get; internal set; }
}

public class AudioController : MonoBehaviour
{
    private static AudioController _instance;
    public float musicCrossFadeTime;

    public static AudioController Instance
    {
        get { return _instance != null ? _instance : _instance = new GameObject("AudioController").AddComponent<AudioController>(); }
    }

    public static bool DoesInstanceExist() { return true; }
    /// <summary>
    /// Every Play and PlayMusic overload here returns null and plays nothing, whereas the real
    /// toolkit returns the AudioObject it starts.
    /// </summary>
    public static AudioObject Play(string audioID) { return null; }
    public static AudioObject Play(string audioID, float volume, float delay) { return null; }
    public static AudioObject PlayMusic(string audioID, float volume, float delay) { return null; }
    public static AudioObject PlayMusic(string audioID, float volume, float delay, float startTime) { return null; }
    public static AudioObject GetCurrentMusic() { return null; }
    public static bool IsPlaying(string audioID) { return false; }
    public static bool Stop(string audioID, float fadeOutLength) { return false; }
    public static void StopAll(float fadeOutLength) { }
    public static void StopCategory(string categoryName, float fadeOut) { }
    public static void SetCategoryVolume(string name, float volume) { }
}
