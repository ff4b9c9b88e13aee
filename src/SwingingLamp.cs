/*
 * Swings an object back and forth about its local X axis, with a random period, starting direction
 * and amplitude for each lamp.
 */
using UnityEngine;
using BelveRio.Core;

public class SwingingLamp : MonoBehaviour
{
    public float MaxSwing = 7.0f;
    public float SwingDuration = 4.0f;

    private float _minSwing, _maxSwing;
    private bool isSwingBack = false;
    private ActionTimer timer = null;
	void Start () 
    {
        // Keeps the period within 20 percent of the inspector value: 4 gives 3.2 to 4.8 seconds.
        SwingDuration = Random.Range(SwingDuration * 0.8f, SwingDuration * 1.2f);
        isSwingBack = Random.Range(1, 30) % 2 == 0;


        timer = new ActionTimer(SwingDuration, new ActionTimer.TimerExpireDelegate(() =>
            {
                isSwingBack = !isSwingBack;

                SetSwing();
            }));

        MaxSwing = Random.Range(0.2f, MaxSwing);
        // The timer has to exist before this call, because SetSwing resets and starts it.
        SetSwing();
	}

    private void SetSwing()
    {
        _minSwing = isSwingBack ? MaxSwing : -MaxSwing;
        _maxSwing = isSwingBack ? -MaxSwing : MaxSwing;

        timer.Reset();
        timer.Start();
    }

	void Update () 
    {
        timer.Update();

        // Example: with MaxSwing 5 and no swing back, X sweeps from -5 to 5 over one period, then
        // from 5 to -5.
        transform.localEulerAngles = new Vector3(Mathf.Lerp(_minSwing, _maxSwing, timer.Ratio),
            transform.localEulerAngles.y, transform.localEulerAngles.z);
	}
}
