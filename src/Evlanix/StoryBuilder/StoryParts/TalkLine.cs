namespace Evlanix.StoryBuilder.StoryParts
{
    /// <summary>
    /// One line of a talk. TransportIndex is its place in the list, -1 for a line not yet added.
    /// </summary>
    public class TalkLine
    {
        public int TransportIndex { get; set; }
        public string Text { get; set; }
        public string CharacterName { get; set; }
        public int CharacterID { get; set; }
        public int EmotionID { get; set; }
        public string Image { get; set; }
    }
}
