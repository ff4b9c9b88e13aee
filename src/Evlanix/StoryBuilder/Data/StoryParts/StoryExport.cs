using System.Collections.Generic;

namespace Evlanix.StoryBuilder.Data.StoryParts
{
    /// <summary>
    /// A story with its characters and parts, as the service sends and receives it.
    /// </summary>
    public class StoryExport
    {
        public long StoryID { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Author { get; set; }
        public bool IsPublic { get; set; }
        public bool IsChildStory { get; set; }
        public long ParentID { get; set; }
        public List<StoryCharacterExport> Characters { get; set; }
        public List<StoryExportPart> StoryParts { get; set; }
    }
}
