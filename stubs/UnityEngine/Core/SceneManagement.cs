// Stands in for UnityEngine.SceneManagement: scene loads at the end of the frame, built by Engine.SceneBuilder.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        // Host side: the build list, giving scenes their buildIndex.
        public static readonly List<string> BuildScenes = new List<string>();
        internal static int IndexOf(string name) => BuildScenes.IndexOf(name);

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
        public static void LoadScene(int sceneBuildIndex) => LoadScene(BuildScenes[sceneBuildIndex]);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.pendingOp = new AsyncOperation { scene = sceneName };
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(BuildScenes[sceneBuildIndex]);
    }
}
