namespace Evlanix.StoryBuilder.StoryParts
{
    public class MeetingCharacter
    {
        /// <summary>
        /// The character's StoryCharacterExport.Id.
        /// </summary>
        public int ID { get; set; }
    }
}
