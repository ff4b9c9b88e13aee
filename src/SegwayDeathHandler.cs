/*
 * On a gunshot death, hides the NPC, spawns Prefab at this object's position and rotation, expires
 * the NPC and returns true. Any other hurt type, or no hurt info, returns false.
 */
using BelveRio.Core;
using UnityEngine;

public class SegwayDeathHandler : NpcDeathHandler
{
    public Transform Prefab;

    public override bool OnDied(global::BelveRio.Core.NpcCore npc)
    {
        if (npc.LastHurtInfo == null)
            return false;

        if(npc.LastHurtInfo.HurtType == NpcHurtType.GunShot)
        {
            npc.gameObject.SetActive(false);
            Instantiate(Prefab, transform.position, transform.rotation);
            npc.Expire(true);

            return true;

        }

        return false;
    }
}
