/*
 * Swaps marker objects under this object for crowd members when the scene starts. Each marker is
 * hidden, and a copy of a spawn source is created at its position. The sources are picked in turn,
 * and each copy is registered with the parent crowd manager and moved under it. Only after every
 * copy exists are they all turned to face the focus transform.
 */
using UnityEngine;
using System.Collections.Generic;

using BelveRio.Core;

public class xmasCrowdPlacementManager : MonoBehaviour
{
    public Transform CrowdFocus;

    public float CrowdRotationOffset;

    public Transform[] SpawnSources;
    /// <summary>
    /// Keeps the spawned copies so that the facing pass can run over them after every marker has
    /// been handled.
    /// </summary>
    private List<Transform> spawnedTransform = new List<Transform>();

    private xmasCrowdManager parentManager;
    private xmasCrowdMemberPlacement[] placements;

    int spawnIndex;

    void Start()
    {
        parentManager = GetComponentInParent<xmasCrowdManager>();

        // By default this finds only active markers, so any marker that starts inactive is not
        // replaced.
        placements = GetComponentsInChildren<xmasCrowdMemberPlacement>();

        foreach(xmasCrowdMemberPlacement p in placements)
        {
            // Remove the initial placement it has
            p.gameObject.SetActive(false);

            // and create the new crowd member

            Transform newCrowdMemeber = Instantiate(SpawnSources[spawnIndex], p.transform.position, Quaternion.identity) as Transform;
            newCrowdMemeber.gameObject.SetActive(true);
            newCrowdMemeber.position = p.transform.position;

            spawnedTransform.Add(newCrowdMemeber);

            parentManager.AddCrowdMember(newCrowdMemeber);

            // The index wraps around the sources, so with three sources the markers get sources 0,
            // 1, 2, 0, 1 and so on.
            spawnIndex++;
            if(spawnIndex >= SpawnSources.Length)
                spawnIndex = 0;

            // Passing true keeps the world position and rotation when the copy moves under the
            // crowd manager.
            newCrowdMemeber.SetParent(parentManager.transform, true);
        }

        foreach(Transform t in spawnedTransform)
        {
            // Turn the crowd so that it is always facing the focus
            Vector3 v = (CrowdFocus.position - t.position).normalized;
            // Each copy is created with identity rotation, and this turns its forward axis toward
            // the focus.
            t.rotation = Quaternion.LookRotation(v);
        }
    }
}
