/*
 * Maps action names to prefabs assigned in the inspector and returns the prefab for a name.
 */
using System;
using System.Linq;
using UnityEngine;

public class CustomActionRegistration : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    [Serializable]
    public class PrefabEntry
    {
        public string Name;
        public Transform Prefab;

    }

    public PrefabEntry[] Prefabs;

    public Transform GetAction(string actionName)
    {
        // Matching ignores case and the first matching entry wins, so later entries with a
        // duplicate name are never returned. When no entry matches, the method returns null.
        var entry = Prefabs.Where(a => a.Name.Equals(actionName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        if (entry == null) return null;
        return entry.Prefab;
    }
}
