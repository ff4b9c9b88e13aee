using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A pressable UI element that hands itself to ClickHandler.
/// </summary>
public class SimpleEventButton : MonoBehaviour, IPointerDownHandler
{
    public Action<SimpleEventButton> ClickHandler { get; set; }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (ClickHandler != null)
        {
            ClickHandler(this);
        }
    }
}
