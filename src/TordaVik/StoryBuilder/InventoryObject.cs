namespace TordaVik.StoryBuilder
{
    /// <summary>
    /// An item a story part asks for, takes or gives; Id picks its visual in the item registry.
    /// </summary>
    public class InventoryObject
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// URL of the item's picture.
        /// </summary>
        public string Image { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public StoryInventoryRelationship StoryPartRelationship { get; set; }
    }
}
