using UnityEngine;

namespace BelveRio.Core
{
    /// <summary>
    /// Chooses an NPC's actions. The NpcCore on the same object injects itself once, then asks for
    /// the next action whenever none is running.
    /// </summary>
    public abstract class NpcDecisionResolver : MonoBehaviour
    {
        public abstract void InjectActions(NpcCore npc);

        /// <summary>
        /// Null means no action for now.
        /// </summary>
        public abstract ActionBase ResolveNextAction();
    }
}
