// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode): the scenes are
// builders the host registers by name; loading one, in the next frame as Unity does, destroys
// every object of the current scene (not those kept by DontDestroyOnLoad), runs the builder and
// then raises sceneLoaded with the new scene's root objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
    }

    public struct Scene
    {
        private readonly GameObject[] roots;

        internal Scene(string name, GameObject[] roots)
        {
            this.name = name;
            this.roots = roots;
        }

        public string name { get; }

        public GameObject[] GetRootGameObjects()
        {
            return this.roots.Where(go => go).ToArray();
        }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static string pending;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.frameStart.Add(LoadPending);
            EngineLoop.reset.Add(() => { pending = null; sceneLoaded = null; });
        }

        /// <summary>
        /// Host side: what loading the scene of this name builds; kept across EngineLoop.Reset.
        /// </summary>
        public static void RegisterScene(string sceneName, Action build)
        {
            builders[sceneName] = build;
        }

        public static void LoadScene(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            pending = sceneName;
        }

        private static void LoadPending()
        {
            if (pending == null) return;
            string sceneName = pending;
            pending = null;
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (go && go.transform.parent == null && !go.keepOnLoad) EngineLoop.DestroyNow(go);
            }
            builders[sceneName]();
            GameObject[] roots = EngineLoop.AllGameObjects().Where(go => go.transform.parent == null && !go.keepOnLoad).ToArray();
            sceneLoaded?.Invoke(new Scene(sceneName, roots), LoadSceneMode.Single);
        }
    }
}
