// Stand-in for UnityEngine.SceneManagement (Unity engine, not on this machine): no scene files; loading a
// scene destroys the roots not kept by DontDestroyOnLoad and raises sceneLoaded, and the host's boot code
// answers by creating that scene's objects.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>At the end of the current frame, or at once when called outside a frame.</summary>
        public static void LoadScene(string sceneName)
        {
            if (World.inFrame) World.pendingScene = sceneName;
            else Load(sceneName);
        }

        internal static void Load(string sceneName)
        {
            foreach (GameObject root in World.roots.ToArray())
                if (!root.dontDestroy) World.DestroyNow(root);
            sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);
        }
    }
}
