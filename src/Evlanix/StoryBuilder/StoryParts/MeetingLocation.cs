/*
 * Wraps a MapCoord; Meeting, GoTo, FindObject and CustomAction parts use it.
 */
namespace Evlanix.StoryBuilder.StoryParts
{
    public class MeetingLocation
    {
        public MapCoord Position { get; set; }
    }
}
