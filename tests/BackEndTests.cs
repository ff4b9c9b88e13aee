using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using Selnetor.OfflineData;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The offline back end's rules, asked as the pages ask: UnityXmlService requests on the
    /// service URLs, sent with the signed-in user's token, in the app scene on a fresh data folder.
    /// </summary>
    public class BackEndTests
    {
        public BackEndTests()
        {
            Harness.Start("app").Run("scene 1", "frames 5");
        }

        static T Ask<T>(string token, string path, Action<UnityXmlService<T>> form = null)
        {
            StoryContext.Current.SetUserLoggedIn(token, "");
            var request = new UnityXmlService<T>();
            if (form != null)
                form(request);
            request.StartRequest(ServiceUrl.Get(path));
            Assert.True(request.AttemptResolveReesponse());
            return request.Result;
        }

        static string Register(string name, string password = "pw")
        {
            return Ask<UserExport>("", "/api/user/register", r => r.SetForm(new UserExport { Username = name, Password = password })).Token;
        }

        static UserExport Login(string name, string password)
        {
            return Ask<UserExport>("", "/api/user/login", r => { r.SetFormParam("user", name); r.SetFormParam("password", password); });
        }

        static long NewStory(string token, string title, bool isPublic)
        {
            return Ask<long>(token, "/api/story/new", r => r.SetForm(new StoryExport { Title = title, IsPublic = isPublic }));
        }

        static int AddLine(string token, long story, int part, string text)
        {
            return Ask<int>(token, string.Format("/api/story/{0}/part/{1}/1/add", story, part), r => r.SetForm(new TalkLine { TransportIndex = -1, Text = text }));
        }

        static StoryExport Detail(long story)
        {
            return Ask<List<StoryExport>>("", "/api/story/storydetail/" + story)[0];
        }

        [Fact]
        public void LoginNeedsTheRightPasswordAndANameRegistersOnce()
        {
            string token = Register("ann", "secret");
            Assert.False(string.IsNullOrEmpty(token));
            Assert.True(string.IsNullOrEmpty(Register("ann", "other")));
            Assert.True(string.IsNullOrEmpty(Login("ann", "wrong").Token));
            Assert.True(string.IsNullOrEmpty(Login("nobody", "secret").Token));
            Assert.Equal(token, Login("ann", "secret").Token);
            Assert.Single(StoryDataManager.LoadedData.Users, u => u.Username == "ann");
        }

        [Fact]
        public void StoriesAndCharactersBelongToTheSignedInUser()
        {
            string ann = Register("ann"), bob = Register("bob");
            long story = NewStory(ann, "Ann's tale", false);
            Assert.Contains(Ask<List<KeyVal>>(ann, "/api/story/forauthor"), s => s.Key == "Ann's tale");
            Assert.Empty(Ask<List<KeyVal>>(bob, "/api/story/forauthor"));

            // Bob can neither rename Ann's story nor add parts or lines to it.
            Assert.False(Ask<bool>(bob, "/api/story/" + story + "/settings", r => r.SetForm(new StoryExport { StoryID = story, Title = "Bob's", StoryParts = new List<StoryExportPart>() })));
            Assert.False(Ask<bool>(bob, "/api/story/part/0/end", r => r.SetForm(new End { StoryID = (int)story, PartTypeID = 7 })));
            Assert.Equal(0, AddLine(bob, story, 0, "mine now"));
            Assert.Equal("Ann's tale", Detail(story).Title);
            Assert.Empty(Detail(story).StoryParts);

            var kit = Ask<StoryCharacterExport>(ann, "/api/character/", r => r.SetForm(new StoryCharacterExport { Name = "Kit", Parts = new List<CharacterPartExport>() }));
            Assert.NotEqual(0, kit.Id);
            Assert.Equal(kit.Id.ToString(), Ask<List<KeyVal>>(ann, "/api/character/list").Single().Value.ToString());
            Assert.Empty(Ask<List<StoryCharacterExport>>(bob, "/api/character/all"));
            // Saving the same id again replaces the character.
            Ask<StoryCharacterExport>(ann, "/api/character/", r => r.SetForm(new StoryCharacterExport { Id = kit.Id, Name = "Kitty", Parts = new List<CharacterPartExport>() }));
            Assert.Equal("Kitty", Ask<List<StoryCharacterExport>>(ann, "/api/character/all").Single().Name);
        }

        [Fact]
        public void PlayersSeePublicStoriesAndFollowedAuthors()
        {
            string ann = Register("ann"), bob = Register("bob");
            long open = NewStory(ann, "Open", true), hidden = NewStory(ann, "Hidden", false);
            var forPlayer = Ask<List<StoryExport>>(bob, "/api/story/forplayer");
            Assert.Contains(forPlayer, s => s.StoryID == open);
            Assert.All(forPlayer, s => Assert.True(s.IsPublic));

            Assert.True(Ask<bool>(bob, "/api/user/follow", r => r.SetForm(new UserExport { Username = "ann" })));
            Assert.False(Ask<bool>(bob, "/api/user/follow", r => r.SetForm(new UserExport { Username = "ann" })));
            Assert.False(Ask<bool>(bob, "/api/user/follow", r => r.SetForm(new UserExport { Username = "nobody" })));
            Assert.Empty(Ask<List<StringKeyVal>>(ann, "/api/user/follows"));
            var followed = Ask<List<StringKeyVal>>(bob, "/api/user/follows").Single();
            Assert.Equal("ann", followed.Key);
            var annsStories = Ask<List<StoryExport>>(bob, "/api/author/" + followed.Value + "/stories");
            Assert.Equal(new[] { open }, annsStories.Select(s => s.StoryID));
            Assert.DoesNotContain(hidden, annsStories.Select(s => s.StoryID));
        }

        [Fact]
        public void StoryDetailGivesTheStoryThenItsBranches()
        {
            string ann = Register("ann");
            long story = NewStory(ann, "Roads", true);
            NewStory(ann, "Other", true);
            var choice = Ask<Choice>(ann, "/api/story/part/0/choice", r => r.SetForm(new Choice
            {
                StoryID = (int)story,
                PartTypeID = 6,
                ChoiceQuestion = "Which way?",
                Options = new List<ChoiceOption>
                {
                    new ChoiceOption { DisplayText = "on", Type = ChoiceOptionType.ContinueStory },
                    new ChoiceOption { DisplayText = "left", Type = ChoiceOptionType.StartNewStory }
                }
            }));
            long branch = choice.Options[1].NewStoryId;
            Assert.Equal(0, choice.Options[0].NewStoryId);
            Assert.NotEqual(0, branch);

            foreach (var path in new[] { "/api/story/storydetail/", "/api/story/" })
            {
                var stories = Ask<List<StoryExport>>("", path + story);
                Assert.Equal(new[] { story, branch }, stories.Select(s => s.StoryID));
                Assert.Equal(story, stories[1].ParentID);
                Assert.Equal("Which way?", ((Choice)stories[0].StoryParts.Single().PartData).ChoiceQuestion);
            }
            // Literal routes beside /api/story/{storyId} are not taken for a story id.
            Assert.Contains(Ask<List<StoryPartType>>("", "/api/story/parttypes"), t => t.SystemName == "Custom");
        }

        [Fact]
        public void SavedPartsTakeTheirTypeAndTalkLinesChangeByIndex()
        {
            string ann = Register("ann");
            long story = NewStory(ann, "Parts", false);
            // A shoot-targets part is a custom action of the Custom part type, as StoryDetailsPage makes it.
            Assert.True(Ask<bool>(ann, "/api/story/part/0/custom", r => r.SetForm(new CustomAction { StoryID = (int)story, PartTypeID = 8, ActionName = "ShootStuff" })));
            int part = AddLine(ann, story, 0, "one");
            Assert.Equal(part, AddLine(ann, story, part, "two"));
            Assert.Equal(part, AddLine(ann, story, part, "three"));
            Assert.Equal(part, Ask<int>(ann, "/api/story/part/" + part + "/talk", r => r.SetForm(new TalkLine { TransportIndex = 1, Text = "TWO" })));
            Assert.True(Ask<bool>(ann, "/api/story/part/" + part + "/talk/0/delete"));
            Assert.False(Ask<bool>(ann, "/api/story/part/9999/talk/0/delete"));

            var parts = Detail(story).StoryParts;
            Assert.Equal(new[] { "Custom", "Dialogue" }, parts.Select(p => p.Type));
            Assert.Equal("ShootStuff", ((CustomAction)parts[0].PartData).ActionName);
            Assert.Equal(part, parts[1].StoryPartID);
            Assert.Equal(new[] { "TWO", "three" }, ((Talk)parts[1].PartData).Lines.Select(l => l.Text));
        }

        [Fact]
        public void TheStoreSurvivesARestart()
        {
            string ann = Register("ann");
            long story = NewStory(ann, "Kept", true);
            AddLine(ann, story, 0, "still here");
            string folder = Application.persistentDataPath;
            StoryDataManager.LoadedData = null;

            Harness.Start("app", folder).Run("scene 1", "frames 5");
            Assert.Equal(ann, Login("ann", "pw").Token);
            var kept = Detail(story);
            Assert.Equal("Kept", kept.Title);
            Assert.Equal("still here", ((Talk)kept.StoryParts.Single().PartData).Lines.Single().Text);
            Assert.True(NewStory(ann, "Next", false) > story);
        }

        [Fact]
        public void ImportedTextBecomesDialogueAndNarrationParts()
        {
            string ann = Register("ann");
            long story = NewStory(ann, "Import", false);
            int kit = Ask<StoryCharacterExport>(ann, "/api/character/", r => r.SetForm(new StoryCharacterExport { Name = "Kit", Parts = new List<CharacterPartExport>() })).Id;
            AddLine(ann, story, 0, "first");

            StoryContext.Current.SetUserLoggedIn(ann, "ann");
            new StoryParser().ParseStoryDocument((int)story, "It was dark.\nThe wind blew.\r\n\nkit: Who is there?\nRob: Only me.\nKit: Phew.\nThey laughed.");

            var parts = Detail(story).StoryParts;
            Assert.Equal(new[] { "Dialogue", "Narration", "Dialogue", "Narration" }, parts.Select(p => p.Type));
            Assert.Equal(new[] { "It was dark.", "The wind blew." }, ((Talk)parts[1].PartData).Lines.Select(l => l.Text));
            var talk = ((Talk)parts[2].PartData).Lines;
            Assert.Equal(new[] { "Who is there?", "Only me.", "Phew." }, talk.Select(l => l.Text));
            Assert.Equal(new[] { "Kit", "Rob", "Kit" }, talk.Select(l => l.CharacterName));
            Assert.Equal(kit, talk[0].CharacterID);
            var characters = Ask<List<StoryCharacterExport>>(ann, "/api/character/all");
            Assert.Equal(new[] { "Kit", "Rob" }, characters.Select(c => c.Name));
            Assert.Equal(characters[1].Id, talk[1].CharacterID);
        }
    }
}
