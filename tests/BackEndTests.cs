/*
 * Tests the offline story back end through its service routes. Each test registers users, then
 * makes stories, parts, lines and characters with the helpers and reads them back through the
 * detail and list routes. Every request goes through Ask, which first stores the given token as
 * the signed-in user, so the token passed decides whose rights a call is checked against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using Selnetor.OfflineData;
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
            // xUnit builds a new instance for every test, so each test starts the app, loads scene
            // 1 and runs five frames before its first request.
            Harness.Start("app").Run("scene 1", "frames 5");
        }

        static T Ask<T>(string token, string path, Action<UnityXmlService<T>> form = null)
        {
            // The login is set before the request is built, so the request goes out as this
            // token's user; Register and Detail pass an empty token, and Detail still reads Ann's
            // private story that way.
            StoryContext.Current.SetUserLoggedIn(token, "");
            var request = new UnityXmlService<T>();
            if (form != null)
                form(request);
            request.StartRequest(ServiceUrl.Get(path));
            // The response must resolve right after StartRequest, or the test fails here, so
            // Result is only read once it has been resolved.
            Assert.True(request.AttemptResolveReesponse());
            return request.Result;
        }

        static string Register(string name, string password = "pw")
        {
            // Returns the token the back end hands back on registering, which the other helpers
            // then pass to Ask.
            return Ask<UserExport>("", "/api/user/register", r => r.SetForm(new UserExport { Username = name, Password = password })).Token;
        }

        static long NewStory(string token, string title, bool isPublic)
        {
            // The route answers with the new story's id.
            return Ask<long>(token, "/api/story/new", r => r.SetForm(new StoryExport { Title = title, IsPublic = isPublic }));
        }

        static int AddLine(string token, long story, int part, string text)
        {
            // The answer is the id of the part that holds the line: part 0 makes a new dialogue
            // part, a known part id adds to it, and a refused call answers 0.
            return Ask<int>(token, string.Format("/api/story/{0}/part/{1}/1/add", story, part), r => r.SetForm(new TalkLine { TransportIndex = -1, Text = text }));
        }

        static StoryExport Detail(long story)
        {
            // The detail route answers with a list, and the story is its first entry.
            return Ask<List<StoryExport>>("", "/api/story/storydetail/" + story)[0];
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
            // The refused end and settings calls answer false rather than failing the request.
            Assert.False(Ask<bool>(bob, "/api/story/part/0/end", r => r.SetForm(new End { StoryID = (int)story, PartTypeID = 7 })));
            // A refused line add returns 0 instead of a part id.
            Assert.Equal(0, AddLine(bob, story, 0, "mine now"));
            Assert.Equal("Ann's tale", Detail(story).Title);
            // None of Bob's calls made a part, so the story still has none.
            Assert.Empty(Detail(story).StoryParts);

            // Saving with no Id makes a new character and returns it with the id it was given.
            var kit = Ask<StoryCharacterExport>(ann, "/api/character/", r => r.SetForm(new StoryCharacterExport { Name = "Kit", Parts = new List<CharacterPartExport>() }));
            Assert.NotEqual(0, kit.Id);
            // The character list pairs names with ids as KeyVal, and its Value is compared as
            // text.
            Assert.Equal(kit.Id.ToString(), Ask<List<KeyVal>>(ann, "/api/character/list").Single().Value.ToString());
            Assert.Empty(Ask<List<StoryCharacterExport>>(bob, "/api/character/all"));
            // Saving the same id again replaces the character.
            Ask<StoryCharacterExport>(ann, "/api/character/", r => r.SetForm(new StoryCharacterExport { Id = kit.Id, Name = "Kitty", Parts = new List<CharacterPartExport>() }));
            Assert.Equal("Kitty", Ask<List<StoryCharacterExport>>(ann, "/api/character/all").Single().Name);
        }

        [Fact]
        public void SavedPartsTakeTheirTypeAndTalkLinesChangeByIndex()
        {
            string ann = Register("ann");
            long story = NewStory(ann, "Parts", false);
            // A shoot-targets part is a custom action of the Custom part type, as StoryDetailsPage makes it.
            Assert.True(Ask<bool>(ann, "/api/story/part/0/custom", r => r.SetForm(new CustomAction { StoryID = (int)story, PartTypeID = 8, ActionName = "ShootStuff" })));
            // Part 0 asks for a new part, and the id that comes back names that part for the next
            // lines.
            int part = AddLine(ann, story, 0, "one");
            Assert.Equal(part, AddLine(ann, story, part, "two"));
            Assert.Equal(part, AddLine(ann, story, part, "three"));
            // The talk route replaces the line at index 1, "two", with "TWO", and answers with the
            // part id.
            Assert.Equal(part, Ask<int>(ann, "/api/story/part/" + part + "/talk", r => r.SetForm(new TalkLine { TransportIndex = 1, Text = "TWO" })));
            Assert.True(Ask<bool>(ann, "/api/story/part/" + part + "/talk/0/delete"));
            Assert.False(Ask<bool>(ann, "/api/story/part/9999/talk/0/delete"));

            var parts = Detail(story).StoryParts;
            // Parts come back in the order they were made, each with its type name, and PartData
            // is cast to the class that matches that type.
            Assert.Equal(new[] { "Custom", "Dialogue" }, parts.Select(p => p.Type));
            Assert.Equal("ShootStuff", ((CustomAction)parts[0].PartData).ActionName);
            Assert.Equal(part, parts[1].StoryPartID);
            Assert.Equal(new[] { "TWO", "three" }, ((Talk)parts[1].PartData).Lines.Select(l => l.Text));
        }
    }
}
