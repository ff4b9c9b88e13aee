using BelveRio.Core;
using UnityEngine;

/// <summary>
/// An NPC's explosion: flings its rigidbody pieces away from the origin, plays its sounds and
/// removes itself after Lifetime seconds.
/// </summary>
public class NpcExplosionExtender : MonoBehaviour
{
    public float Force = 10;
    public float Lifetime = 5;

    private ActionTimer timer;

    public void OnEffectActivating(Transform origin)
    {
        foreach (Rigidbody piece in GetComponentsInChildren<Rigidbody>(true))
        {
            piece.AddForce(Vector3.Normalize(piece.transform.position - origin.position) * Force, ForceMode.Impulse);
        }
        foreach (AudioSource sound in GetComponentsInChildren<AudioSource>(true))
        {
            sound.Play();
        }

        timer = new ActionTimer(Lifetime, () => Destroy(gameObject));
        timer.Start();
    }

    void Update()
    {
        if (timer != null)
        {
            timer.Update();
        }
    }
}
