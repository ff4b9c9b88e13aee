namespace Evlanix.StoryBuilder.StoryParts
{
    /// <summary>
    /// The closing text of a story and the experience it awards.
    /// </summary>
    public class End : StoryPartBase
    {
        public string DisplayText { get; set; }
        public int AwardExperiencePoints { get; set; }

        public override string GetDisplayString()
        {
            return string.IsNullOrEmpty(DisplayText) ? "the end" : DisplayText;
        }
    }
}
