// Stands in for UnityEngine.SceneManagement: no scenes exist here, so loading does nothing and every scene is unloaded.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Additive }

    public struct Scene
    {
        public string name { get { return null; } }
        public bool isLoaded { get { return false; } }
        public bool IsValid() { return false; }
        public GameObject[] GetRootGameObjects() { return new GameObject[0]; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Gives an invalid Scene with a null name; in Unity a running game always has a valid
        /// active scene.
        /// </summary>
        public static Scene GetActiveScene() { return new Scene(); }
        public static Scene GetSceneByName(string name) { return new Scene(); }
        public static bool SetActiveScene(Scene scene) { return false; }
        public static void LoadScene(string sceneName) { }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return new AsyncOperation(); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return new AsyncOperation(); }
    }
}
