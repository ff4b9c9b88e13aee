using System.Collections.Generic;
using TordaVik.StoryBuilder;

namespace Evlanix.StoryBuilder.StoryParts
{
    /// <summary>
    /// The player picks up the item at each of the locations.
    /// </summary>
    public class FindObject : StoryPartBase
    {
        public List<MeetingLocation> Locations { get; set; }
        public InventoryObject Item { get; set; }

        public override string GetDisplayString()
        {
            return string.Format("find {0} items", Locations == null ? 0 : Locations.Count);
        }
    }
}
