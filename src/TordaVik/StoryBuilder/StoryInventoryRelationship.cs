/*
 * How an inventory item relates to a story part when played.
 */
namespace TordaVik.StoryBuilder
{
    public enum StoryInventoryRelationship
    {
        RequiredToPlay,
        RemovedFromUserOnPlay,
        ReceivedOnPlay
    }
}
