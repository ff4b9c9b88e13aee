using System.Collections.Generic;

namespace Evlanix.StoryBuilder.StoryParts
{
    /// <summary>
    /// Characters placed at a map point for the player to meet.
    /// </summary>
    public class Meeting : StoryPartBase
    {
        public MeetingLocation Location { get; set; }
        public List<MeetingCharacter> Characters { get; set; }

        public override string GetDisplayString()
        {
            return string.Format("meet {0} characters", Characters == null ? 0 : Characters.Count);
        }
    }
}
