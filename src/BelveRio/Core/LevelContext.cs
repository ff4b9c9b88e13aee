using System.Collections.Generic;
using UnityEngine;

namespace BelveRio.Core
{
    /// <summary>
    /// The running level: pause, cinematics, music, HUD, the next level's name, and the player's
    /// position recorded once a minute.
    /// </summary>
    public class LevelContext : MonoBehaviour
    {
        public string NextLevelName;
        public LevelMusic Music;
        public LevelHud HUD;
        /// <summary>
        /// Shown while TogglePaused has paused the level.
        /// </summary>
        public PointAndClickPage PausePage;

        private static LevelContext current;
        private Vector3 startPosition;
        private ActionTimer minuteTimer;

        /// <summary>
        /// Found on first use, so any Start may read it; null in scenes without a level.
        /// </summary>
        public static LevelContext Current
        {
            get
            {
                if (current == null)
                {
                    current = FindObjectOfType<LevelContext>();
                }
                return current;
            }
        }

        public LevelResource<CinematicPlayer> Cinematics { get; private set; }
        public bool IsPaused { get; private set; }

        /// <summary>
        /// Newest first: entry 0 is the last minute's position.
        /// </summary>
        public List<Vector3> PlayerMinutePositions { get; private set; }

        void Start()
        {
            Cinematics = new LevelResource<CinematicPlayer>(null);
            PlayerMinutePositions = new List<Vector3>();
            startPosition = PlayerUtility.Current.position;
            minuteTimer = new ActionTimer(60, () => PlayerMinutePositions.Insert(0, PlayerUtility.Current.position));
            minuteTimer.Loop = true;
            minuteTimer.Start();
        }

        void Update()
        {
            minuteTimer.Update();
        }

        /// <summary>
        /// The position recorded minutesAgo minutes ago, or the start position when there is none.
        /// </summary>
        public Vector3 RestorePlayerPosition(int minutesAgo)
        {
            if (minutesAgo < 1 || minutesAgo > PlayerMinutePositions.Count)
            {
                return startPosition;
            }
            return PlayerMinutePositions[minutesAgo - 1];
        }

        /// <summary>
        /// A paused level runs no scaled time.
        /// </summary>
        public void SetPaused(bool paused)
        {
            IsPaused = paused;
            Time.timeScale = paused ? 0 : 1;
        }

        public void UnPause()
        {
            SetPaused(false);
        }

        public void TogglePaused()
        {
            SetPaused(!IsPaused);
            if (PausePage == null)
            {
                return;
            }
            if (IsPaused)
            {
                PausePage.Activate();
            }
            else
            {
                PausePage.CloseScreen(true);
            }
        }

        /// <summary>
        /// A next level named "End" leads to the credits, as in MissionBase.
        /// </summary>
        public void GoToNextLevel()
        {
            FreeLoadingScreen.SwitchToScene(NextLevelName == "End" ? "Credits" : NextLevelName);
        }
    }
}
