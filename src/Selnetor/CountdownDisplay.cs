/*
 * Shows either a progress counter such as "Item : 2/5" or a countdown clock, using one text
 * element. The int overload of SetUp switches to counter mode, and Increment moves the counter
 * forward. The float overload starts a timeout timer and a quarter-second text refresh timer, and
 * Update drives both only in countdown mode. When the timeout fires, Clear resets the values,
 * stops both timers and hides the object, and then the timeout callback runs.
 */
using BelveRio.Core;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Selnetor
{
    public class CountdownDisplay : MonoBehaviour
    {
        public enum CountdownDisplayType { TimerDown = 0, CounterUp = 1 }
        public CountdownDisplayType Type;
        public Action CompletedCallback { get; set; }
        public Action TimeoutCallback { get; set; }

        public int Total { get; set; }
        public int Current { get; set; }

        public string ItemName { get; set; }

        public float TotalTime { get; set; }

        float _time;

        public Text TextItem;

        ActionTimer timerTextUpdate;

        ActionTimer timer;

        public void SetUp(int current, int total, string itemName)
        {
            Current = current;
            Total = total;
            ItemName = itemName;

            Type = CountdownDisplayType.CounterUp;

            gameObject.SetActive(true);

            // Counter mode prints right away, because no timer refreshes it.
            PrintText();
        }
            

        public void SetUp(float totalTime)
        {
            TotalTime = totalTime;


            timer = new ActionTimer(totalTime, () =>
            {
                Clear();

                if (TimeoutCallback != null)
                {
                    TimeoutCallback();
                }
            });

            // The clock text refreshes every 0.25 seconds rather than every frame.
            timerTextUpdate = new ActionTimer(0.25f, () =>
            {
                PrintText();
            });

            Type = CountdownDisplayType.TimerDown;
            timer.Start();
            timerTextUpdate.Start();
            timerTextUpdate.Loop = true;

            gameObject.SetActive(true);
        }

        public void Increment()
        {
            Current += 1;
            PrintText();
        }

        public void PrintText()
        {
            if (Type == CountdownDisplayType.CounterUp)
            {
                TextItem.text = string.Format("{0} : {1}/{2}", ItemName, Current, Total);
            }
            if (Type == CountdownDisplayType.TimerDown)
            {
                // Remaining time is TotalTime minus elapsed time. For example, 90 total and 15
                // elapsed gives 75 seconds, shown as 01:15.
                var time = GetClockTime(TotalTime - timer.Elapsed);
                TextItem.text = string.Format("{0}", time);
            }
        }

        string GetClockTime(float totalSeconds)
        {
            var minutes = (int)(totalSeconds / 60f);
            // Both branches give the whole seconds: 75 becomes 75 % 60 = 15, and 42 stays 42, so
            // 42 shows as 00:42.
            var seconds = totalSeconds >= 60f ? (int)(totalSeconds % 60) : (int)totalSeconds;

            return string.Format("{0:00}:{1:00}", minutes, seconds);

        }



        // Update is called once per frame
        public void Update()
        {
            // Timers advance only when Update calls them. In counter mode they are never touched.
            if (Type == CountdownDisplayType.TimerDown)
            {
                timer.Update();
                timerTextUpdate.Update();
            }
        }

        /// <summary>
        /// Clear leaves Type unchanged, so after a timeout the display is still in TimerDown mode.
        /// </summary>
        public void Clear()
        {
            TotalTime = 0;
            ItemName = null;
            Current = 0;
            Total = 0;

            if (timer != null)
            {
                timer.Stop();
            }

            if (timerTextUpdate != null)
            {
                timerTextUpdate.Stop();
            }
            gameObject.SetActive(false);
        }
    }
}
