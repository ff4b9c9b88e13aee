using UnityEngine;

namespace BelveRio.Core
{
    /// <summary>
    /// The level's music tracks, all playing from the level's start.
    /// </summary>
    public class LevelMusic : MonoBehaviour
    {
        public AudioSource[] Tracks;

        void Start()
        {
            foreach (AudioSource track in Tracks)
            {
                track.Play();
            }
        }

        public void StopAllMusic()
        {
            foreach (AudioSource track in Tracks)
            {
                track.Stop();
            }
        }
    }
}
