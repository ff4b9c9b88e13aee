using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;

namespace Selnetor.OfflineData
{
    /// <summary>
    /// Turns pasted story text into parts of the signed-in user's story: a line "Name: words" is a
    /// dialogue line spoken by Name, any other line is narration. Consecutive lines of one kind
    /// make one part.
    /// </summary>
    public class StoryParser
    {
        private static readonly Regex DialogueLine = new Regex(@"^(\w+(?: \w+)?):\s+(.+)$");

        public void ParseStoryDocument(int storyId, string text)
        {
            string token = StoryContext.Current.CurrentSecurityToken;
            int partId = 0;
            bool partIsDialogue = false;
            foreach (var line in text.ToLines())
            {
                var match = DialogueLine.Match(line);
                if (match.Success != partIsDialogue)
                {
                    partId = 0;
                    partIsDialogue = match.Success;
                }

                var talkLine = new TalkLine { Text = line, EmotionID = 1 };
                if (match.Success)
                {
                    string name = match.Groups[1].Value;
                    // A speaker with no character of that name gets a new one.
                    var character = StoryDataManager.AllCharacters(token).FirstOrDefault(c => c.Name.SameAs(name))
                        ?? StoryDataManager.SaveCharacter(new StoryCharacterExport { Name = name, Parts = new List<CharacterPartExport>() }, token);
                    talkLine.CharacterName = character.Name;
                    talkLine.CharacterID = character.Id;
                    talkLine.Text = match.Groups[2].Value;
                }

                string systemName = partIsDialogue ? "Dialogue" : "Narration";
                int partTypeId = StoryDataManager.LoadedData.StoryPartTypes.First(t => t.SystemName == systemName).Id;
                partId = StoryDataManager.AddTalkLine(storyId, partId, partTypeId, talkLine, token);
            }
        }
    }
}
