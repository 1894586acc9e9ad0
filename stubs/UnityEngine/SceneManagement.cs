// Stand-in for UnityEngine.SceneManagement and UnityEngine.Events: scenes load by build index at
// the end of the frame (see Host.cs) and raise sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unity also has Additive; here only Single exists, so sceneLoaded always reports Single.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => Host.activeScene;

        public static void LoadScene(int sceneBuildIndex) => Host.LoadScene(sceneBuildIndex, null);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var operation = new AsyncOperation();
            Host.LoadScene(sceneBuildIndex, operation);
            return operation;
        }

        internal static void Loaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
    }
}
