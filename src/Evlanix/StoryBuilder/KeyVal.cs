namespace Evlanix.StoryBuilder
{
    /// <summary>
    /// A list entry: Key is shown, Value (a number or a string) is handed back on a pick.
    /// </summary>
    public class KeyVal
    {
        public string Key { get; set; }
        public object Value { get; set; }
    }
}
