using UnityEngine;

/// <summary>
/// State shared by the point-and-click menus.
/// </summary>
public static class GlobalUI
{
    private static bool isPointAndClickActive;

    /// <summary>
    /// True while a menu page takes the pointer; the cursor is locked for play otherwise.
    /// </summary>
    public static bool IsPointAndClickActive
    {
        get { return isPointAndClickActive; }
        set
        {
            isPointAndClickActive = value;
            Screen.lockCursor = !value;
        }
    }
}
