using System;
using UnityEngine;
using BelveRio.Core;

/// <summary>
/// This is the base class that all custom target resolvers inherit from.
/// </summary>
public abstract class PathTargetResolver : MonoBehaviour 
{
    /// <summary>
    /// Returns a target to attempt to pathfind toward.
    /// </summary>
    /// <param name="core"></param>
    /// <returns>If null is returned it's assumed that this target resolver is not ready to
    /// have the NPC attempt pathfinding</returns>
    public abstract Nullable<Vector3> GetPathfindingTarget(NpcCore core);
	// Use this for initialization
	void Start () 
    {
        
	}

    // Update is called once per frame
    void Update () 
    {
	
	}
}
