namespace Evlanix.StoryBuilder.Data.StoryParts
{
    /// <summary>
    /// A kind of story part: MenuName is shown to the writer, SystemName picks its editor page and
    /// its player.
    /// </summary>
    public class StoryPartType
    {
        public int Id { get; set; }
        public string MenuName { get; set; }
        public string SystemName { get; set; }
    }
}
