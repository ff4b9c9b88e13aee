/*
 * Plain settable record of the player's saved state, with no behaviour of its own.
 */
using System.Collections.Generic;
using Evlanix.StoryBuilder.Data.StoryParts;

namespace TordaVik.StoryBuilder.Core
{
    /// <summary>
    /// The player's saved state (playerstate.xml).
    /// </summary>
    public class PlayerState
    {
        public int ExperiencePoints { get; set; }
        /// <summary>
        /// Like the other lists here, null until assigned, because no constructor creates them.
        /// </summary>
        public List<InventoryObject> Inventory { get; set; }
        public VectorF3 PlayerPosition { get; set; }
        public List<StoryProgress> StoryStatus { get; set; }
        public List<string> Accomplishments { get; set; }
    }
}
