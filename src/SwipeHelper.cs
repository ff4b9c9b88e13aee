using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Follows the pointer from a press on its owner: reports each frame's movement through OnDelta,
/// and a swipe when the pointer is released or leaves after moving far enough.
/// </summary>
public class SwipeHelper
{
    // Pixels between press and release that make a swipe.
    private const float SwipeDistance = 50f;

    public Action<SwipeDirection> OnSwipe { get; set; }
    public Action<Vector2> OnDelta { get; set; }

    /// <summary>
    /// Deltas keep only their larger axis, so a drag turns or lifts but not both at once.
    /// </summary>
    public bool DominantDeltaOnly { get; set; }

    private bool isDown;
    private Vector2 startPosition;
    private Vector2 lastPosition;

    public void Down(PointerEventData eventData)
    {
        isDown = true;
        startPosition = eventData.position;
        lastPosition = startPosition;
    }

    public void Update()
    {
        if (!isDown)
            return;

        Vector2 position = Input.mousePosition;
        var delta = position - lastPosition;
        lastPosition = position;
        if (delta != Vector2.zero && OnDelta != null)
        {
            if (DominantDeltaOnly)
            {
                delta = Mathf.Abs(delta.x) >= Mathf.Abs(delta.y) ? new Vector2(delta.x, 0) : new Vector2(0, delta.y);
            }
            OnDelta(delta);
        }

        if (!Input.GetMouseButton(0) && Input.touchCount == 0)
        {
            Exit();
        }
    }

    /// <summary>
    /// Ends the gesture, as a release does.
    /// </summary>
    public void Exit()
    {
        if (!isDown)
            return;

        isDown = false;
        var move = lastPosition - startPosition;
        if (move.magnitude < SwipeDistance || OnSwipe == null)
            return;

        if (Mathf.Abs(move.x) >= Mathf.Abs(move.y))
            OnSwipe(move.x > 0 ? SwipeDirection.Right : SwipeDirection.Left);
        else
            OnSwipe(move.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
    }
}
