using UnityEngine;

namespace BelveRio.Core
{
    /// <summary>
    /// The level's cinematics: each is a child object named after it, shown for Duration seconds.
    /// </summary>
    public class CinematicPlayer : MonoBehaviour
    {
        public float Duration = 5;

        private Transform playing;
        private ActionTimer timer;

        /// <summary>
        /// False when the level has no cinematic of that name.
        /// </summary>
        public bool Play(string name)
        {
            foreach (Transform child in GetComponentsInChildren<Transform>(true))
            {
                if (child != transform && child.name == name)
                {
                    playing = child;
                    playing.gameObject.SetActive(true);
                    timer = new ActionTimer(Duration, () => playing.gameObject.SetActive(false));
                    timer.Start();
                    return true;
                }
            }
            return false;
        }

        void Update()
        {
            if (timer != null)
            {
                timer.Update();
            }
        }
    }
}
