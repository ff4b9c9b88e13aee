/*
 * Spawns an unrotated copy of NPC at SpawnLocation whenever more than spawnDelay seconds have
 * built up, then counts from zero again.
 */
using UnityEngine;
using BelveRio.Core;

public class MountainLevel : MonoBehaviour {
    
    public float spawnDelay = 5f;
    public Transform SpawnLocation;
    public Transform NPC;
    private float currentDelay = 0f;
    
    void Start () {
    
    }
    
    void Update () {
        currentDelay += Time.deltaTime;
        if (currentDelay > spawnDelay)
        {
            // Resetting to zero drops any overshoot, so gaps run slightly past spawnDelay.
            currentDelay = 0;
            Instantiate(NPC, SpawnLocation.position, Quaternion.identity);
        }
    }

   
}
