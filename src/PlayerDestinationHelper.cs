/*
 * Turns this object each frame to face a chosen target transform, and keeps the object active only
 * while a target is set; Init only records that it has run.
 */
using System;
using UnityEngine;

public class PlayerDestinationHelper : MonoBehaviour
{
    private bool hasInitialized;

    public Transform CurrentTarget { get; private set; }

    public void SetCurrentTarget(Transform t)
    {
        CurrentTarget = t;
        // Passing null clears the target and deactivates the object, which also stops Update from
        // running.
        gameObject.SetActive(CurrentTarget != null);
    }

    void Start()
    {
        Init();
    }

    void Update()
    {
        if (CurrentTarget != null)
        {
            var displacement = Vector3.Normalize(CurrentTarget.position - transform.position);
            var look = Quaternion.LookRotation(displacement);
            transform.rotation = look;
        }
    }

    public void Init()
    {
        if (hasInitialized)
        {
            return;
        }

        hasInitialized = true;
    }
}
