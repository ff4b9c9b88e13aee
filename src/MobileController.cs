using BelveRio.Core;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The on-screen movement pad: while it is held, the pointer's offset from where it was pressed
/// walks the player, at full MoveSpeed from FullSpeedOffset pixels on.
/// </summary>
public class MobileController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public enum MobileControllerMode
    {
        Mobile,
        DesktopOnly
    }

    public MobileControllerMode Mode;
    public float MoveSpeed = 5;
    public float FullSpeedOffset = 100;

    private bool isHeld;
    private Vector3 pressPosition;

    public void OnPointerDown(PointerEventData eventData)
    {
        isHeld = true;
        pressPosition = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isHeld = false;
    }

    /// <summary>
    /// Drops a held press, so the player stops until the pad is pressed again.
    /// </summary>
    public void CancelInputs()
    {
        isHeld = false;
    }

    void Update()
    {
        if (!isHeld)
        {
            return;
        }

        Vector3 offset = Input.mousePosition - pressPosition;
        float x = Mathf.Clamp(offset.x / FullSpeedOffset, -1, 1);
        float z = Mathf.Clamp(offset.y / FullSpeedOffset, -1, 1);
        Transform player = PlayerUtility.Current;
        // Up on the pad is the player's forward.
        player.position += player.rotation * new Vector3(x, 0, z) * (MoveSpeed * Time.deltaTime);
    }
}
