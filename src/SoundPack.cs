using UnityEngine;

/// <summary>
/// A named sound: Play plays one of the AudioSources on this object or its children, picked at
/// random.
/// </summary>
public class SoundPack : MonoBehaviour
{
    public void Play()
    {
        AudioSource[] sources = GetComponentsInChildren<AudioSource>(true);
        if (sources.Length > 0)
        {
            sources[Random.Range(0, sources.Length)].Play();
        }
    }
}
