using System.Collections.Generic;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;

namespace Selnetor.OfflineData
{
    /// <summary>
    /// Everything the offline back end keeps, saved as JSON. A story belongs to the username in its
    /// Author; characters are kept per username.
    /// </summary>
    public class OfflineDataStore
    {
        public List<StoryPartType> StoryPartTypes = new List<StoryPartType>();

        /// <summary>
        /// Users with their passwords and tokens; an author's id is the position here plus one.
        /// </summary>
        public List<UserExport> Users = new List<UserExport>();

        /// <summary>
        /// Key: the follower's username, Value: the followed author's.
        /// </summary>
        public List<StringKeyVal> Follows = new List<StringKeyVal>();

        public List<StoryExport> Stories = new List<StoryExport>();

        public Dictionary<string, List<StoryCharacterExport>> Characters = new Dictionary<string, List<StoryCharacterExport>>();

        public long NextStoryId = 1;
        public int NextPartId = 1;
        public int NextCharacterId = 1;
    }
}
