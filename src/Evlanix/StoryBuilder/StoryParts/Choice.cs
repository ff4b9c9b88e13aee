using System.Collections.Generic;

namespace Evlanix.StoryBuilder.StoryParts
{
    /// <summary>
    /// A question with options that continue, end or branch the story.
    /// </summary>
    public class Choice : StoryPartBase
    {
        public List<ChoiceOption> Options { get; set; }
        public string ChoiceQuestion { get; set; }

        public override string GetDisplayString()
        {
            if (string.IsNullOrEmpty(ChoiceQuestion))
            {
                return string.Format("choose from {0} options", Options == null ? 0 : Options.Count);
            }
            return ChoiceQuestion;
        }
    }
}
