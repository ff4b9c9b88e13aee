/*
 * While IsFlipping is true, rotates flipObject about its local X axis from start to end degrees as
 * the FlipTime timer's ratio goes from 0 to 1. When the timer fires, it resets the rotation to
 * identity and clears IsFlipping.
 */
using BelveRio.Core;
using UnityEngine;

public class FlipOnSpawn : MonoBehaviour 
{

    public bool IsFlipping { get; set; }
    public Transform flipObject;

    private ActionTimer timer;

    public float FlipTime = 1.2f;

    public float start;
    public float end;

	// Use this for initialization
	void Start () 
    {
        timer = new ActionTimer(FlipTime, () =>
        {
            flipObject.localRotation = Quaternion.identity;
            IsFlipping = false;
        });

        timer.Start();
	}
	
	// Update is called once per frame
	void Update () 
    {
        if (IsFlipping)
        {
            timer.Update();
            if (timer.Enabled)
            {
                flipObject.transform.localRotation = Quaternion.Euler(Mathf.Lerp(start, end, timer.Ratio), 0f, 0f);
            }
        }
	}
}
