// Stand-in for UnityEngine.SceneManagement: a load takes effect at the end of the frame (the old
// scene's objects go, the host's layout for the name is built and woken), then sceneLoaded fires.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0 }

    public struct Scene
    {
        readonly string sceneName;

        internal Scene(string name) { sceneName = name; }

        public string name { get { return sceneName ?? ""; } }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(PlayerLoop.activeScene); }

        public static void LoadScene(string sceneName) { PlayerLoop.RequestLoad(sceneName, null); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            PlayerLoop.RequestLoad(sceneName, op);
            return op;
        }

        internal static void RaiseLoaded(Scene scene)
        {
            if (sceneLoaded == null) return;
            foreach (Delegate d in sceneLoaded.GetInvocationList())
            {
                try { ((UnityAction<Scene, LoadSceneMode>)d)(scene, LoadSceneMode.Single); }
                catch (Exception e) { PlayerLoop.Report(e); }
            }
        }

        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}
