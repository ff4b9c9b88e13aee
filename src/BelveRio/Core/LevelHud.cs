/*
 * Fades FadeGraphic from clear toward a colour. FadeOut clears and shows the graphic and starts a
 * timer, and Update blends the colour by the timer's Ratio while the timer is enabled. The timer's
 * action then sets the full colour and calls OnFadeEnd.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BelveRio.Core
{
    /// <summary>
    /// The level's screen overlay. FadeOut covers the screen with a colour over time and then runs
    /// OnFadeEnd.
    /// </summary>
    public class LevelHud : MonoBehaviour
    {
        public Graphic FadeGraphic;

        private ActionTimer fadeTimer;
        private Color fadeColor;

        public Action OnFadeEnd { get; set; }

        public void FadeOut(Color color, float seconds)
        {
            fadeColor = color;
            FadeGraphic.color = Color.clear;
            FadeGraphic.gameObject.SetActive(true);
            // Each call replaces the previous timer, so a new fade restarts from clear.
            fadeTimer = new ActionTimer(seconds, () =>
            {
                FadeGraphic.color = fadeColor;
                if (OnFadeEnd != null)
                {
                    OnFadeEnd();
                }
            });
            fadeTimer.Start();
        }

        void Update()
        {
            // Nothing to do until the first FadeOut creates the timer.
            if (fadeTimer == null)
            {
                return;
            }
            fadeTimer.Update();
            if (fadeTimer.Enabled)
            {
                FadeGraphic.color = Color.Lerp(Color.clear, fadeColor, fadeTimer.Ratio);
            }
        }
    }
}
