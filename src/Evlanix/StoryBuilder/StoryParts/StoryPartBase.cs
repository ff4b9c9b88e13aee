using System.Xml.Serialization;

namespace Evlanix.StoryBuilder.StoryParts
{
    /// <summary>
    /// The data of one story part; the includes let XmlSerializer carry any part as this type.
    /// </summary>
    [XmlInclude(typeof(Talk))]
    [XmlInclude(typeof(Meeting))]
    [XmlInclude(typeof(GoTo))]
    [XmlInclude(typeof(FindObject))]
    [XmlInclude(typeof(Choice))]
    [XmlInclude(typeof(End))]
    [XmlInclude(typeof(CustomAction))]
    public abstract class StoryPartBase
    {
        public int PartTypeID { get; set; }
        public int StoryID { get; set; }
        public long StoryPartID { get; set; }

        /// <summary>
        /// A short text that describes the part in the story's part list.
        /// </summary>
        public abstract string GetDisplayString();
    }
}
