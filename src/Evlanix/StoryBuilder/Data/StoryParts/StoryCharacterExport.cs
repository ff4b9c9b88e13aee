using System;
using System.Collections.Generic;
using System.Linq;

namespace Evlanix.StoryBuilder.Data.StoryParts
{
    /// <summary>
    /// A character built from parts, one part for each body part type.
    /// </summary>
    public class StoryCharacterExport
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<CharacterPartExport> Parts { get; set; }

        /// <summary>
        /// The part of the given body part type, or null when the character has none.
        /// </summary>
        public CharacterPartExport GetPart(string partType)
        {
            if (Parts == null)
            {
                return null;
            }
            return Parts.FirstOrDefault(x => string.Equals(x.Part, partType, StringComparison.OrdinalIgnoreCase));
        }
    }
}
