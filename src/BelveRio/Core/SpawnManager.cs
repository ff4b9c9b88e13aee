/*
 * Spawns clones of NpcPrefab at this object's position and rotation on a looping timer that Start
 * starts and Update ticks. Each spawn sets LastSpawnedNpc before calling the callback, so the
 * callback can read the new NPC.
 */
using System;
using UnityEngine;

namespace BelveRio.Core
{
    /// <summary>
    /// Spawns a copy of NpcPrefab at this position every SpawnInterval seconds until TotalSpawns
    /// have been made, then calls OnSpawnedNpcCallback after each.
    /// </summary>
    public class SpawnManager : MonoBehaviour
    {
        public Transform NpcPrefab;
        public bool IsBoss;
        public float SpawnInterval = 5;
        public int TotalSpawns = 1;

        private ActionTimer timer;
        private int spawnCount;

        public Transform LastSpawnedNpc { get; private set; }
        public Action<SpawnManager> OnSpawnedNpcCallback { get; set; }

        void Start()
        {
            timer = new ActionTimer(SpawnInterval, Spawn);
            timer.Loop = true;
            timer.Start();
        }

        void Update()
        {
            timer.Update();
        }

        private void Spawn()
        {
            spawnCount++;
            // The check comes before the clone is made. With TotalSpawns 3, spawns 1 and 2 leave
            // the timer running and spawn 3 stops it. A TotalSpawns of 0 or less still makes one
            // spawn.
            if (spawnCount >= TotalSpawns)
            {
                timer.Stop();
            }

            LastSpawnedNpc = Instantiate(NpcPrefab, transform.position, transform.rotation) as Transform;
            // Activates the clone even when the prefab itself is inactive.
            LastSpawnedNpc.gameObject.SetActive(true);
            if (OnSpawnedNpcCallback != null)
            {
                OnSpawnedNpcCallback(this);
            }
        }
    }
}
