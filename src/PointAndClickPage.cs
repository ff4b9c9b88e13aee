using System;
using UnityEngine;

/// <summary>
/// A page of the point-and-click menus, shown and hidden through its GameObject. While a page is
/// shown the cursor is free; closing with returnToGame locks it for play again.
/// </summary>
public class PointAndClickPage : MonoBehaviour
{
    protected bool HasInit { get; private set; }

    public virtual void Init()
    {
        HasInit = true;
    }

    /// <summary>
    /// May run before the page's Start.
    /// </summary>
    public virtual void Activate()
    {
        MakeScreenActive();
    }

    public void CloseScreen(bool returnToGame = false)
    {
        gameObject.SetActive(false);
        if (returnToGame)
        {
            GlobalUI.IsPointAndClickActive = false;
        }
    }

    protected void MakeScreenActive()
    {
        gameObject.SetActive(true);
        GlobalUI.IsPointAndClickActive = true;
    }

    /// <summary>
    /// The buttons under container in hierarchy order, inactive ones included.
    /// </summary>
    protected SimpleEventButton[] GetButtons(Transform container)
    {
        return container.GetComponentsInChildren<SimpleEventButton>(true);
    }

    protected int IndexOf(SimpleEventButton button, SimpleEventButton[] list)
    {
        return Array.IndexOf(list, button);
    }
}
