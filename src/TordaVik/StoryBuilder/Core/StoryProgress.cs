using System.Collections.Generic;

namespace TordaVik.StoryBuilder.Core
{
    /// <summary>
    /// Which parts of one story the player has completed, and whether the story is complete.
    /// </summary>
    public class StoryProgress
    {
        public long StoryId { get; set; }
        public List<int> CompletedStoryPartIndicies { get; set; }
        public bool Completed { get; set; }

        public StoryProgress()
        {
            CompletedStoryPartIndicies = new List<int>();
        }
    }
}
