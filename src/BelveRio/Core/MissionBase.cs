/*
 * Drives mission flow: Start hooks each SpawnManager in the scene so a boss spawn plays the Boss
 * cinematic and subscribes to the boss's Expired event, whose handler plays the End cinematic or,
 * if that cannot play, loads the next scene. Update waits firstFramesMax frames, then calls
 * OnFirstFrame once to show the story display when it should play.
 */
using System;
using UnityEngine;

namespace BelveRio.Core
{
    public class MissionBase : MonoBehaviour
    {
        int firstFramesMax = 1;
        int firstFramesCounter = 0;
        bool HasPlayedFirstFrames = false;
        public StoryTextDisplay StoryDisplay;
        ActionTimer InitialMovieTimer;

        LevelResourceList<SpawnManager> SpawnManagers;

        protected virtual void OnEnemySpawned(SpawnManager manager)
        {
            if(manager.IsBoss)
            {
                LevelContext.Current.Cinematics.Instance.Play("Boss");
                var enemy = manager.LastSpawnedNpc.GetComponent<NpcCore>();
                if(enemy != null)
                {
                    // Only bosses with an NpcCore get this handler, so other enemies never end the
                    // level.
                    enemy.Expired += Boss_Killed;
                }
            }
        }

        void Boss_Killed(object sender, EventArgs e)
        {
            if (!LevelContext.Current.Cinematics.Instance.Play("End"))
            {
                // A next level named End leads to the Credits scene instead.
                if(LevelContext.Current.NextLevelName == "End")
                {
                    FreeLoadingScreen.SwitchToScene("Credits");
                }
                else
                {
                    FreeLoadingScreen.SwitchToScene(LevelContext.Current.NextLevelName);
                }
            }
        }
        
        public virtual void Start()
        {
            SpawnManagers = new LevelResourceList<SpawnManager>(null);
            if(SpawnManagers.IsReady)
            {
                foreach(var manager in SpawnManagers.List)
                {
                    // Assignment replaces any callback already set on the manager.
                    manager.OnSpawnedNpcCallback = OnEnemySpawned;
                }
            }
        }

        public virtual void Update()
        {
            if (HasPlayedFirstFrames == false)
            {
                this.firstFramesCounter++;
                // With firstFramesMax at 1, the first Update call reaches this and OnFirstFrame
                // runs once.
                if (firstFramesCounter >= firstFramesMax)
                {
                    HasPlayedFirstFrames = true;
                    OnFirstFrame();
                }
                return;
            }            
        }

        protected virtual void OnFirstFrame()
        {
            if (StoryDisplay != null && StoryDisplay.ShouldPlay)
            {
                this.StoryDisplay.gameObject.SetActive(true);
            }
        }
    }
}
