// Stand-in for Unity's SceneManager: loading a scene unloads every root object not kept by
// DontDestroyOnLoad at the end of the frame, sets the active scene and raises sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; }
        internal Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        internal static Scene activeScene;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return activeScene; }
        public static void LoadScene(string sceneName) { Runtime.pendingScene = sceneName; }
        internal static void RaiseLoaded() { sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single); }
        internal static void Reset() { activeScene = new Scene(null); sceneLoaded = null; }
    }
}
