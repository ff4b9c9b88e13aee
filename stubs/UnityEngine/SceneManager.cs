// Stand-in for the Unity engine: scene loading (UnityEngine.SceneManagement), through EngineHost's scene list.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) { EngineHost.RequestLoad(sceneBuildIndex, null); }
        public static void LoadScene(string sceneName) { EngineHost.RequestLoad(-1, sceneName); }
    }
}
