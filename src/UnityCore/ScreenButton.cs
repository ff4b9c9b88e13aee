/*
 * Passes a press and a release on this UI object to two optional callbacks, and does nothing for
 * either while its callback is unset.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityCore
{
    /// <summary>
    /// A press-and-hold button: reports the press and the release separately.
    /// </summary>
    public class ScreenButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Action MouseDownCallback { get; set; }
        public Action MouseUpCallback { get; set; }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (MouseDownCallback != null)
            {
                MouseDownCallback();
            }
        }

        /// <summary>
        /// Unity sends this to the object that took the press, even when the pointer is released
        /// somewhere else.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (MouseUpCallback != null)
            {
                MouseUpCallback();
            }
        }
    }
}
