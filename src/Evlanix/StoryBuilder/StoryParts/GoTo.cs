/*
 * Labels the part by its picked point.
 */
namespace Evlanix.StoryBuilder.StoryParts
{
    /// <summary>
    /// The player walks to a map point.
    /// </summary>
    public class GoTo : StoryPartBase
    {
        public MeetingLocation Location { get; set; }

        public override string GetDisplayString()
        {
            // An unset or all-zero position counts as not picked.
            if (Location == null || Location.Position == null || Location.Position.IsZero())
            {
                return "go to a place";
            }
            // Only X and Z are shown, rounded: (12.6, 3, -4.2) gives "go to 13, -4".
            return string.Format("go to {0:0}, {1:0}", Location.Position.X, Location.Position.Z);
        }
    }
}
