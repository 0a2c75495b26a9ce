// Stands in for UnityEngine.SceneManagement: scene loads at the end of the frame, built by Engine.SceneBuilder.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => name != null;
        public bool IsValid() => name != null;
    }
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static Scene active;
        // Host side: the build list, giving scenes their buildIndex.
        public static readonly List<string> BuildScenes = new List<string>();
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        internal static int IndexOf(string name) => BuildScenes.IndexOf(name);
        internal static void RaiseLoaded(Scene s) => sceneLoaded?.Invoke(s, LoadSceneMode.Single);

        public static Scene GetActiveScene() => active;
        public static int sceneCountInBuildSettings => BuildScenes.Count;
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static void LoadScene(int sceneBuildIndex) => LoadScene(BuildScenes[sceneBuildIndex]);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.pendingOp = new AsyncOperation { scene = sceneName };
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(BuildScenes[sceneBuildIndex]);
    }
}
