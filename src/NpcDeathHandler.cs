/*
 * Base death hook. OnDied does nothing and returns false, and ExpireNPC defaults to true.
 */
using BelveRio.Core;
using UnityEngine;

public class NpcDeathHandler : MonoBehaviour 
{
    public bool ExpireNPC = true;

    public virtual bool OnDied(NpcCore npc)
    {
        return false;
    }
}
