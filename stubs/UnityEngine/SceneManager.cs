// Stand-in for the Unity engine: the UnityEngine.SceneManagement namespace, which scripts import; they load
// scenes through Application.LoadLevel.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}
