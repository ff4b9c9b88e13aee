/*
 * Swings the object back and forth about its vertical axis from a random starting yaw and height.
 * Start sets the swing bounds and a looping, direction-alternating timer, and Update advances the
 * timer and interpolates rotation by its ratio.
 */
using UnityEngine;
using BelveRio.Core;

public class HellRaiserHook : MonoBehaviour {
    private ActionTimer timer;
    private Quaternion minRot, maxRot;

    private void Start() {
        // Integer arguments pick the int overload, whose maximum is exclusive, so the half-swing
        // is 7 to 23 whole degrees.
        float rotRange = Random.Range(7, 24);
        float startingRotation = Random.Range(0, 359);
        float startingOffset = Random.Range(0, 5);
        minRot = Quaternion.Euler(new Vector3(0, startingRotation - rotRange, 0));
        maxRot = Quaternion.Euler(new Vector3(0, startingRotation + rotRange, 0));
        Quaternion startingRot = Quaternion.Euler(new Vector3(0, startingRotation, 0));
        transform.localRotation = startingRot;
        transform.localPosition += Vector3.up * startingOffset;
        timer = new ActionTimer(3f, delegate() { });
        timer.Loop = true; timer.AlternateDirection = true; timer.Start();
    }
    private void Update() {
        timer.Update();
        transform.localRotation = Quaternion.Lerp(minRot, maxRot, timer.Ratio);
    }
}
