/*
 * Drives a crowd NPC that stays suspended until it is activated and then runs between random crowd
 * points. SetDestinationPoints builds rolling lists of paired destinations and times.
 * GetPathfindingTarget returns null until that has run. ActivateNPC starts a short random delay,
 * after which MakeReallyAlive swaps the visuals, unsuspends the NpcCore, stops the idle sound and
 * starts walking. If this NPC is hurt, it is marked as hurt and the parent crowd manager is asked
 * to activate all its NPCs.
 */
using System;
using System.Linq;
using BelveRio.Core;
using UnityEngine;

public class HystericalPathTargetResolver : PathTargetResolver
{
    /// <summary>
    /// Set only by SetDestinationPoints. Until it is set, no pathfinding target is offered.
    /// </summary>
    private bool hasBeenSetup;

    public Transform DisableStuff;
    public Transform EnableStuff;
    /// <summary>
    /// Destinations and Times are kept in step, because NextDestination advances both together.
    /// Entry i of Times is the timer limit used while heading to entry i of Destinations.
    /// </summary>
    public SelectionList<Vector3> Destinations = new SelectionList<Vector3> { AllowRollOver = true };
    public SelectionList<float> Times = new SelectionList<float> { AllowRollOver = true };

    public AudioSource IdleSound;
    public Transform RunningSoundContainer;
    private AudioSource[] RunningSoundArray;
    /// <summary>
    /// Filled in Start from the AudioSources under RunningSoundContainer, starting at a random
    /// index. PlayRunningSound plays the current one and then advances.
    /// </summary>
    private SelectionList<AudioSource> RunningSounds = new SelectionList<AudioSource>();
    private ActionTimer timer;
    private ActionTimer comeAliveTimer;
    private bool hasActivated;

    /// <summary>
    /// Number of destination and time pairs generated by each SetDestinationPoints call.
    /// </summary>
    private int totalRandomLocations = 100;

    /// <summary>
    /// Range in seconds for every random timer limit: the first one in Start and each generated
    /// entry in Times.
    /// </summary>
    private float minTime = 2;
    private float maxTime = 4;

    public xmasCrowdRunPoint[] PossibleDestinations { get; set; }
    public xmasCrowdManager ParentCrowdManager { get; set; }

    public override Nullable<Vector3> GetPathfindingTarget(NpcCore core)
    {
        if (hasBeenSetup == false)
            return null;

        return Destinations.CurrentValue;
    }


    public void ActivateNPC()
    {
        // A second activation, for example from the crowd manager activating every NPC, returns
        // here so the delay timer is not restarted.
        if (hasActivated == true)
        {
            return;
        }

        hasActivated = true;

        // Covers a call that arrives before Start has created the timer.
        if (comeAliveTimer == null)
        {
            comeAliveTimer = GetComeAliveTimer();
        }

        comeAliveTimer.Start();
    }

    
    public void PlayRunningSound()
    {
        // With no running sounds, nothing plays and the index is left as it is.
        if (RunningSounds.Count < 1)
        {
            return;
        }

        RunningSounds.CurrentValue.Play();
        RunningSounds.Next();
    }

    /// <summary>
    /// Invoked by comeAliveTimer once its random delay has elapsed.
    /// </summary>
    public void MakeReallyAlive()
    {
        if (DisableStuff != null)
        {
            DisableStuff.gameObject.SetActive(false);
        }

        if (EnableStuff != null)
        {
            // A copy of EnableStuff is spawned at its pose and activated. The original was
            // deactivated in Start and remains inactive.
            var h = Instantiate(EnableStuff, EnableStuff.transform.position, EnableStuff.transform.rotation) as Transform;
            h.gameObject.SetActive(true);
        }

        var npc = GetComponent<NpcCore>();
        npc.IsSuspended = false;

        if (IdleSound != null)
        {
            IdleSound.Stop();
        }

        // HurtHysterical is set by the hurt handler, so an NPC hurt before this point does not
        // switch to the walking animation here.
        if (HurtHysterical == false)
        {
            npc.AnimationManager.PlayAnimation("Walking");
        }
    }

    private ActionTimer GetComeAliveTimer()
    {
        // The delay is a random 0.4 to 1.5 seconds, so NPCs activated in the same frame come alive
        // at different moments.
        var timer = new ActionTimer(UnityEngine.Random.Range(0.4f, 1.5f), MakeReallyAlive);
        // Stopped so that it only runs once ActivateNPC starts it.
        timer.Stop();
        return timer;
    }




    // Use this for initialization
    void Start()
    {
        // Looping timer that moves to the next destination each time it fires. NextDestination
        // then replaces its limit with the paired time.
        timer = new ActionTimer(UnityEngine.Random.Range(minTime, maxTime), NextDestination);
        timer.Loop = true;

        timer.Start();

        if (comeAliveTimer == null)
        {
            comeAliveTimer = GetComeAliveTimer();
        }

        if (EnableStuff != null)
        {
            EnableStuff.gameObject.SetActive(false);
        }

        var npc = GetComponent<NpcCore>();
        // The handler uses ParentCrowdManager, which must be assigned before this NPC can be hurt.
        npc.OnNpcHurt += npc_OnNpcHurt;
        

        if (RunningSoundContainer != null)
        {
            RunningSoundArray = RunningSoundContainer.GetComponentsInChildren<AudioSource>(true);

            if(RunningSoundArray != null && RunningSoundArray.Length > 0)
            {
                RunningSounds.AddRange(RunningSoundArray);
                // A random start index, so NPCs that share the same clips do not all begin with
                // the same one.
                RunningSounds.CurrentIndex = UnityEngine.Random.Range(0, RunningSounds.Count);

                foreach(var rs in RunningSounds)
                {
                    // With linear rolloff, volume falls in a straight line to silence at 60 units.
                    rs.maxDistance = 60;
                    rs.rolloffMode = AudioRolloffMode.Linear;
                }
            }
        }

        if (IdleSound != null)
        {
            IdleSound.Play();
        }
    }

    public bool HurtHysterical { get; private set; }

    private void npc_OnNpcHurt(object sender, EventArgs e)
    {
        HurtHysterical = true;
        ParentCrowdManager.ActivateAllNpcs();
    }

    // Update is called once per frame
    void Update()
    {
        // Ticked every frame, but it only counts once ActivateNPC has started it. The travel logic
        // below waits for activation.
        comeAliveTimer.Update();
        if (hasActivated == false)
        {
            return;
        }
        timer.Update();
        // Reads Destinations without checking hasBeenSetup, so SetDestinationPoints must have run
        // before activation. Within 4 units the point counts as reached, and the target changes
        // without waiting for the timer.
        float dist = Vector3.Distance(transform.position, Destinations.CurrentValue);
        if (dist < 4)
        {
            NextDestination();
        }
    }

    public void NextDestination()
    {
        Destinations.Next();
        Times.Next();
        // Each new leg gets its paired random time as the timer's limit.
        timer.TimeLimit = Times.CurrentValue;
    }

    public void SetDestinationPoints(xmasCrowdRunPoint[] possibleDestinations)
    {
        // Clearing first makes a repeat call replace the previous route instead of appending to
        // it.
        Times.Clear();
        Destinations.Clear();

        hasBeenSetup = true;

        PossibleDestinations = possibleDestinations;
        // The int Random.Range excludes its maximum, so maxTarget + 1 makes every index reachable.
        // For 5 points, indices 0 to 4 can be picked.
        int maxTarget = possibleDestinations.Length - 1;
        for (int i = 0; i < totalRandomLocations; i++)
        {
            Times.Add(UnityEngine.Random.Range(minTime, maxTime));
            Destinations.Add(PossibleDestinations[UnityEngine.Random.Range(0, maxTarget + 1)].transform.position);
        }

        Times.AllowRollOver = true;
        Destinations.AllowRollOver = true;
    }




    public bool HasActivated { get { return hasActivated; } }
}
