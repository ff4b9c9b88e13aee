/*
 * Classifies a press as a tap. Down records the start time, and Up records the end time unless the
 * pointer was dragging, which cancels the press. IsTap accepts a press held for less than
 * TapDuration.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MobileTouchManager
{
    public const float TapDuration = 0.35f;
    private float startTime;
    private float endTime;
    private bool canceled;

    public void Update()
    {
    }

    public void Down(PointerEventData pointerData)
    {
        startTime = Time.realtimeSinceStartup;
        endTime = startTime;
        canceled = false;
    }

    public void Up(PointerEventData pointerData)
    {
        if (pointerData.dragging == true)
        {
            canceled = true;
            return;
        }

        endTime = Time.realtimeSinceStartup;
    }

    public bool IsTap()
    {
        if (canceled == true)
            return false;

        var duration = endTime - startTime;
        // Before Up runs, endTime still equals startTime, so the duration is 0.
        return duration < TapDuration;
    }
}
