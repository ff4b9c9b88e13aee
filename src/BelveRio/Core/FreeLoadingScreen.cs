using UnityEngine;

namespace BelveRio.Core
{
    /// <summary>
    /// Switches to another scene; the load takes effect at the end of the frame.
    /// </summary>
    public static class FreeLoadingScreen
    {
        public static void SwitchToScene(int buildIndex)
        {
            Application.LoadLevel(buildIndex);
        }

        public static void SwitchToScene(string sceneName)
        {
            Application.LoadLevel(sceneName);
        }
    }
}
