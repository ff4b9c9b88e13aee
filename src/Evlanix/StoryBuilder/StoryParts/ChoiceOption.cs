namespace Evlanix.StoryBuilder.StoryParts
{
    public class ChoiceOption
    {
        public string DisplayText { get; set; }
        public ChoiceOptionType Type { get; set; }
        /// <summary>
        /// The story that starts for a StartNewStory option.
        /// </summary>
        public long NewStoryId { get; set; }
    }
}
