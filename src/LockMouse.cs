using UnityEngine;

/// <summary>
/// Locks the cursor for desktop play.
/// </summary>
public class LockMouse : MonoBehaviour
{
    public void SetActive(bool locked)
    {
        Screen.lockCursor = locked;
    }
}
