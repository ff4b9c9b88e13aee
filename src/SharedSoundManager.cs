/*
 * Collects every SoundPack under this object, active or not, keys each by its GameObject name, and
 * plays them by that name, either at a given world position or back at the manager's own origin.
 */
using System.Collections.Generic;
using UnityEngine;

public class SharedSoundManager : MonoBehaviour 
{

    protected SoundPack[] Sounds;

    protected Dictionary<string, SoundPack> SoundLookup = new Dictionary<string, SoundPack>();

	public SharedSoundManager() { }

    public static SharedSoundManager GetCurrent()
    {
        // Searches the scene on each call and returns null when no manager exists.
        return FindObjectOfType<SharedSoundManager>();
    }

    void Start()
    {
        Sounds = GetComponentsInChildren<SoundPack>(true);

        foreach(SoundPack pack in Sounds)
        {
            pack.transform.localPosition = Vector3.zero;
            // Pack names must be unique, since Dictionary.Add throws on a repeated key.
            SoundLookup.Add(pack.gameObject.name, pack);
        }
    }

    public void Play(string name)
    {
        Play(name, null);
    }
    public void Play(string name, Vector3? position)
    {
        // A name with no pack is ignored without any message.
        if(SoundLookup.ContainsKey(name))
        {
            if(position.HasValue)
            {
                SoundLookup[name].transform.position = position.Value;
            }
            else
            {
                SoundLookup[name].transform.localPosition = Vector3.zero;
            }
            SoundLookup[name].Play();
        }
    }
}
