using System.Collections.Generic;
using Evlanix.StoryBuilder.StoryParts;
using Newtonsoft.Json;
using TordaVik.StoryBuilder;

namespace Evlanix.StoryBuilder.Data.StoryParts
{
    /// <summary>
    /// One part of a story: Type is the part type's SystemName and PartData the part itself.
    /// </summary>
    public class StoryExportPart
    {
        public string Type { get; set; }
        [JsonConverter(typeof(StoryPartJsonConverter))]
        public StoryPartBase PartData { get; set; }
        public string DisplayText { get; set; }
        public int StoryID { get; set; }
        public int StoryPartID { get; set; }
        public List<InventoryObject> Inventory { get; set; }
    }
}
