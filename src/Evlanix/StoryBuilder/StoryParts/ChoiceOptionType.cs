/*
 * What picking a ChoiceOption does: continue, end, or start NewStoryId.
 */
namespace Evlanix.StoryBuilder.StoryParts
{
    public enum ChoiceOptionType
    {
        ContinueStory,
        EndStory,
        StartNewStory
    }
}
