/*
 * A key and text value pair, used for property lists and follow records.
 */
namespace Evlanix.StoryBuilder
{
    public class StringKeyVal
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
