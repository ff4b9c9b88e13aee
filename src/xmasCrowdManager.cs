/*
 * Gives every crowd member the run-point destinations and a link back to this manager. This covers
 * the resolvers found among the children at Start and members added later through AddCrowdMember.
 * Once ActivateAllNpcs runs, a looping timer plays the running sound of one member per tick,
 * taking the members in turn. The gaps between ticks are drawn from a table shared by all
 * managers.
 */
using UnityEngine;
using BelveRio.Core;
using System.Collections.Generic;

public class xmasCrowdManager : MonoBehaviour 
{
    public Transform RunPointsContainer;
    public float MaxDistance = 95;

    /// <summary>
    /// Static, so every manager shares one table of 200 gaps between 0.1 and 1.0 seconds, filled on
    /// first use by EnsureRandomFloats.
    /// </summary>
    private static SelectionList<float> NoiseIntervals = null;
    private List<HystericalPathTargetResolver> crowdMembers = new List<HystericalPathTargetResolver>();
    private ActionTimer crowdNoiseTimer;
    private int NoiseMakerIndex = 0;

    private xmasCrowdRunPoint[] possibleDestinations;

	public xmasCrowdManager() {}

    public void AddCrowdMember(Transform t)
    {
        if (t == null) return;
        HystericalPathTargetResolver resolve = t.GetComponent<HystericalPathTargetResolver>();
        if (resolve != null)
        {
            // Run points are fetched once and cached; members can be added before Start, so Start
            // makes the same check.
            if (possibleDestinations == null)
            {
                possibleDestinations =
                    RunPointsContainer.GetComponentsInChildren<xmasCrowdRunPoint>(true);
            }
            resolve.SetDestinationPoints(possibleDestinations);
            resolve.ParentCrowdManager = this;
            crowdMembers.Add(resolve);
        }
    }

    public static void EnsureRandomFloats()
    {
        if (NoiseIntervals == null)
        {
            NoiseIntervals = new SelectionList<float>();
            NoiseIntervals.AllowRollOver = true;
            for (int i = 0; i < 200; i++)
            {
                NoiseIntervals.Add(Random.Range(.1f, 1.0f));
            }
        }
    }

    void Start () 
    {
        // The first sound comes 0.01 seconds after the timer starts, and each tick then sets the
        // wait before the next one. The timer stays stopped until ActivateAllNpcs.
        crowdNoiseTimer = new ActionTimer(.01f, PlayNoiseFromCrowdMember);
        crowdNoiseTimer.Loop = true;
        crowdNoiseTimer.Stop();
        HystericalPathTargetResolver[] crowd = GetComponentsInChildren<HystericalPathTargetResolver>(true);
        crowdMembers.AddRange(crowd);
        if (possibleDestinations == null)
        {
            possibleDestinations =
                RunPointsContainer.GetComponentsInChildren<xmasCrowdRunPoint>(true);
        }

        foreach (HystericalPathTargetResolver resolve in crowdMembers)
        {
            resolve.SetDestinationPoints(possibleDestinations);
            resolve.ParentCrowdManager = this;
        }
	}

    private void PlayNoiseFromCrowdMember()
    {
        EnsureRandomFloats();
        // Example: if the table's current entry is 0.37, the next sound plays 0.37 seconds after
        // this one.
        crowdNoiseTimer.TimeLimit = NoiseIntervals.CurrentValue;
        NoiseIntervals.Next();

        PlayCurrentNoiseMakerOrNextAvailable();
    }
    
    private void PlayCurrentNoiseMakerOrNextAvailable()
    {
        // The index wraps to 0 past the end. Destroyed members are skipped by scanning forward
        // from the index, round to the start, and the next tick begins after the one that played.
        if (NoiseMakerIndex >= crowdMembers.Count) NoiseMakerIndex = 0;
        for (int n = 0; n < crowdMembers.Count; n++)
        {
            int i = (NoiseMakerIndex + n) % crowdMembers.Count;
            if (crowdMembers[i] != null)
            {
                crowdMembers[i].PlayRunningSound();
                NoiseMakerIndex = i;
                break;
            }
        }
        NoiseMakerIndex++;
    }
    private void DetermineDistanceRange()
    {
        foreach (HystericalPathTargetResolver res in crowdMembers)
        {
            if (res == null) continue;
            // Members that have activated and are at or beyond MaxDistance (95 by default) from
            // the player take 2000 damage.
            if (res.HasActivated && MaxDistance <= Vector3.Distance(res.transform.position, PlayerUtility.Current.transform.position))
            {
                res.GetComponent<NpcCore>().HurtNPC(2000);
            }
        }
    }
	void Update () 
    {
        // The noise timer only advances here, once per frame.
        crowdNoiseTimer.Update();
	}

    public void ActivateAllNpcs()
    {
        foreach (HystericalPathTargetResolver resCore in crowdMembers)
        {
            resCore.ActivateNPC();
        }
        crowdNoiseTimer.Start();
    }
}
