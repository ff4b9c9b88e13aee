/*
 * Shows ActivationObject when Shoot is called and hides it again after Duration seconds; shooting
 * again restarts the countdown.
 */
using UnityEngine;
using BelveRio.Core;

public class ShootActivator : MonoBehaviour {

    public Transform ActivationObject;
    public float Duration = 2.0f;

    private ActionTimer timer = null;

	public ShootActivator() {}

	// Use this for initialization
	void Start () {
        // Duration is read only here, so changing it later has no effect on the timer.
        timer = new ActionTimer(Duration, new ActionTimer.TimerExpireDelegate(TurnOff));
	}

    public void Shoot()
    {
        timer.Reset();
        timer.Start();
        ActivationObject.gameObject.SetActive(true);
    }

    public void TurnOff()
    {
        ActivationObject.gameObject.SetActive(false);
    }

	// Update is called once per frame
	void Update () {
        // The countdown only advances here.
        timer.Update();
	}
}
