// Stand-in for the Unity engine: UnityEngine.SceneManagement. The host registers each scene by name
// with the code that builds its objects (what a scene file holds); a load replaces the active
// scene's objects, keeping the DontDestroyOnLoad ones, then raises sceneLoaded.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal sealed class Data
        {
            public string name;
        }

        private readonly Data data;

        internal Scene(Data data)
        {
            this.data = data;
        }

        public string name => data?.name;
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        internal static Scene.Data ActiveData { get; private set; } = new Scene.Data { name = "" };
        internal static readonly Scene.Data DontDestroyScene = new Scene.Data { name = "DontDestroyOnLoad" };

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The host's part: a scene name and the code that builds its objects.</summary>
        public static void Register(string name, Action build)
        {
            scenes[name] = build;
        }

        public static Scene GetActiveScene() => new Scene(ActiveData);

        /// <summary>As in Unity, the scene is loaded at the start of the next frame.</summary>
        public static void LoadScene(string name) => LoadSceneAsync(name);

        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            Engine.NextFrame(() =>
            {
                LoadNow(name);
                op.Complete();
            });
            return op;
        }

        /// <summary>Loads a registered scene at once: the host's start uses it.</summary>
        public static void LoadNow(string name)
        {
            Action build = scenes[name];
            foreach (GameObject go in Engine.LiveObjects().Where(g => g.transform.parent == null && g.sceneData != DontDestroyScene).ToList())
                Engine.DestroyNow(go);

            ActiveData = new Scene.Data { name = name };
            Engine.BuildScene(build);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}
