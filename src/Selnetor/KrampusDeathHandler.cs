/*
 * Turns off ExpireNPC at startup. On death, it starts the scene's HellraiserEnding if one exists,
 * and still returns false.
 */
using BelveRio.Core;
using UnityEngine;

namespace Selnetor
{
    public class KrampusDeathHandler : NpcDeathHandler
    {

        private void Start()
        {
            ExpireNPC = false;
        }

        public override bool OnDied(NpcCore npc)
        {
            var ending = FindObjectOfType<HellraiserEnding>();
            if (ending != null)
            {
                ending.StartEnding();
            }
            return false;
        }
    }
}
