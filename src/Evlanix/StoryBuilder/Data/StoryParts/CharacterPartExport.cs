namespace Evlanix.StoryBuilder.Data.StoryParts
{
    /// <summary>
    /// One part of a character: the body part type (Part), the chosen piece (ID, Name) and its hex
    /// colour.
    /// </summary>
    public class CharacterPartExport
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public string Part { get; set; }
        public string Color { get; set; }
    }
}
