using System.Collections.Generic;

namespace Evlanix.StoryBuilder.StoryParts
{
    /// <summary>
    /// Lines of dialogue or narration, shown one at a time.
    /// </summary>
    public class Talk : StoryPartBase
    {
        public List<TalkLine> Lines { get; set; }

        public override string GetDisplayString()
        {
            if (Lines == null || Lines.Count == 0)
            {
                return "no lines yet";
            }
            if (Lines.Count == 1)
            {
                return Lines[0].Text;
            }
            return string.Format("{0} lines", Lines.Count);
        }
    }
}
