/*
 * Moves an NPC toward the player each frame until it is within Reach, then offers its close-combat
 * attack each time it is asked for the next action. InjectActions must run first, because Update
 * does nothing while chase is unset.
 */
using BelveRio.Core;
using UnityEngine;

/// <summary>
/// Chases the hero (ChaseAction) and, once within Reach, attacks with close combat again and
/// again.
/// </summary>
public class HeroAttacker : NpcDecisionResolver
{
    public float Reach = 1.5f;
    public float AttackTime = 1;

    private NpcCore npc;
    private ChaseAction chase;
    private CloseCombatAction attack;

    private bool InReach
    {
        // With the default Reach, a distance of exactly 1.5 counts as in reach.
        get { return Vector3.Distance(transform.position, PlayerUtility.Current.position) <= Reach; }
    }

    public override void InjectActions(NpcCore npc)
    {
        this.npc = npc;
        chase = new ChaseAction(npc.MoveSpeed, GetComponent<CharacterController>(), PlayerUtility.Current.gameObject);
        attack = new CloseCombatAction(npc, AttackTime);
    }

    public override ActionBase ResolveNextAction()
    {
        return InReach ? attack : null;
    }

    void Update()
    {
        if (chase != null && !npc.IsDead && !npc.IsSuspended && !InReach)
        {
            chase.Update();
        }
    }
}
