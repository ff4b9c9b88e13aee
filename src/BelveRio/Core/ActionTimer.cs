using UnityEngine;

namespace BelveRio.Core
{
    /// <summary>
    /// Counts time on each Update call while enabled and calls its delegate when TimeLimit is
    /// reached. The constructor leaves it stopped. Without Loop it stops at the limit with Ratio 1
    /// until Reset; with Loop it starts the next period and stays enabled.
    /// </summary>
    public class ActionTimer
    {
        public delegate void TimerExpireDelegate();

        private TimerExpireDelegate onExpire;
        private bool isReversed;

        public ActionTimer(float timeLimit, TimerExpireDelegate onExpire)
        {
            TimeLimit = timeLimit;
            this.onExpire = onExpire;
        }

        public float TimeLimit { get; set; }
        public float Elapsed { get; private set; }
        public bool Enabled { get; private set; }
        public bool Loop { get; set; }

        /// <summary>
        /// With Loop, every other period runs Ratio back from 1 to 0.
        /// </summary>
        public bool AlternateDirection { get; set; }

        /// <summary>
        /// Counts unscaled time, so the timer runs on while the game is paused.
        /// </summary>
        public bool AccurateMode { get; set; }

        public float Ratio
        {
            get
            {
                float ratio = TimeLimit > 0 ? Mathf.Clamp(Elapsed / TimeLimit, 0, 1) : 1;
                return isReversed ? 1 - ratio : ratio;
            }
        }

        public void Start()
        {
            Enabled = true;
        }

        public void Stop()
        {
            Enabled = false;
        }

        public void Reset()
        {
            Elapsed = 0;
            isReversed = false;
        }

        public void Update()
        {
            if (!Enabled)
            {
                return;
            }

            Elapsed += AccurateMode ? Time.unscaledDeltaTime : Time.deltaTime;
            if (Elapsed < TimeLimit)
            {
                return;
            }

            if (Loop)
            {
                // The overshoot carries into the next period; one expiry per Update at most.
                Elapsed = TimeLimit > 0 ? Elapsed % TimeLimit : 0;
                isReversed = AlternateDirection && !isReversed;
            }
            else
            {
                // Disabled before the callback, so a callback that restarts the timer keeps it running.
                Elapsed = TimeLimit;
                Enabled = false;
            }

            if (onExpire != null)
            {
                onExpire();
            }
        }
    }
}
