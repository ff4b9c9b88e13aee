/*
 * Drives the story-builder app end to end through text commands. Each test starts the app with
 * Harness.Start and sends taps, typed text, swipes and frame steps through CommandRunner.Run. It
 * then checks the text a closing "show" returns, together with data read back from
 * StoryDataManager.LoadedData, StoryContext.Current and player.xml. The static helpers chain those
 * commands into shared paths: App reaches the Start screen, Register or LogIn signs a user in,
 * Menu and NewStory move between screens, and NewPart goes on to a new story's part editor. Tests
 * that pass one data folder to several App calls check what a later start reads back from an
 * earlier start's saves.
 */
using System;
using System.IO;
using System.Linq;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using Example;
using Selnetor.OfflineData;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The story-builder app's start, account, followed authors, my stories, story
    /// detail and the dialogue and narration editors, driven through the example's app scene.
    /// </summary>
    public class AppAccountAndEditingTests
    {
        /// <summary>The app at its Start screen, skipping the intro; a fresh data folder unless given.</summary>
        static CommandRunner App(string folder = null)
        {
            var runner = Harness.Start("app", folder);
            // A1 steps 275 frames through three intro slides before the Start screen shows;
            // loading scene 1 directly avoids that wait.
            runner.Run("scene 1", "frames 5");
            return runner;
        }

        /// <summary>From the Start screen; ends on "sbStories" with the app menu fully open.</summary>
        static string Register(CommandRunner r, string user, string password = "pw")
        {
            // Register leaves the menu open after its 65 frames. Callers then either tap
            // MenuBacking to reach the story list or call Menu with open false to pick an entry.
            return r.Run("tap register", "frames 2", "type username " + user, "type password " + password, "tap save", "frames 65", "show");
        }

        static string LogIn(CommandRunner r, string user, string password)
        {
            // LogIn expects the Login screen to be showing already. After a failed attempt the
            // screen stays up, so LogIn can be called again at once, as A3 and A4 do.
            return r.Run("type username " + user, "type password " + password, "tap login", "frames 3", "show");
        }

        /// <summary>Opens an entry of the app menu (opening the menu first when it is closed).</summary>
        static string Menu(CommandRunner r, string entry, bool open = true)
        {
            // Pass false only when the menu is already open, as it is right after Register.
            if (open)
                r.Run("tap Menu", "frames 65");
            return r.Run("tap " + entry, "frames 65", "show");
        }

        /// <summary>From "sbStories": the wizard makes a story and opens its detail.</summary>
        static string NewStory(CommandRunner r, string title, bool isPublic = false)
        {
            // The description is always "about " plus the title, which A6 checks. Tapping isPublic
            // once marks the new story public.
            r.Run("tap new story", "frames 2", "type title " + title, "type description about " + title);
            if (isPublic)
                r.Run("tap isPublic");
            return r.Run("tap next", "frames 3", "show");
        }

        static StoryExport Story(string title)
        {
            // Single fails when no story or more than one story has the title, so titles within a
            // test must differ and must be looked up by their latest name.
            return StoryDataManager.LoadedData.Stories.Single(s => s.Title == title);
        }

        static string Token(string user)
        {
            return StoryDataManager.LoadedData.Users.Single(u => u.Username == user).Token;
        }

        static string PlayerXml()
        {
            // GAME_DATA_PATH must point at the folder the app writes player.xml to; A2 and A3 test
            // the sign-in token's presence there.
            return File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_PATH"), "player.xml"));
        }

        static string[] Rows(string show, string name)
        {
            // Only cloned rows match: for name "Row", the line "button Row(Clone): \"writer\"" is
            // kept, while a plain "button Row: ..." line is not.
            return show.Split('\n').Where(l => l.StartsWith("button " + name + "(Clone)")).ToArray();
        }

        [Fact]
        public void A1_IntroSlidesThenStartScreenWithDefaultData()
        {
            // Without App's jump to scene 1, the intro runs from its first slide.
            var r = Harness.Start("app");
            string first = r.Run("show");
            // Checks at 0, 90 and 180 frames each see exactly one slide, in order.
            string second = r.Run("frames 90", "show");
            string third = r.Run("frames 90", "show");
            Assert.Contains("Slide1", first);
            Assert.DoesNotContain("Slide2", first);
            Assert.Contains("Slide2", second);
            Assert.DoesNotContain("Slide1", second);
            Assert.Contains("Slide3", third);
            Assert.DoesNotContain("Slide2", third);

            // 95 more frames, 275 in all, reach the Start screen. With a fresh folder, the default
            // data is loaded.
            string start = r.Run("frames 95", "show");
            Assert.Contains("screens: Start", start);
            Assert.Contains("log: Loaded default data from file", start);
            Assert.Contains(StoryDataManager.LoadedData.Stories, s => s.Title == "Welcome");
            // The default data holds eight part types; the replacement check below expects the
            // same count.
            Assert.Equal(8, StoryDataManager.LoadedData.StoryPartTypes.Count);

            string stories = r.Run("tap Start", "frames 3", "show");
            Assert.Contains("screens: sbStories", stories);
        }

        [Fact]
        public void A1_SavedDataIsLoadedAndDataWithoutPartTypesIsReplaced()
        {
            string folder = Harness.NewDataFolder();
            Register(App(folder), "saver");

            // A second start on the same folder reads what the first start saved, so no default
            // load is logged and the only user is the one registered.
            string again = App(folder).Run("show");
            Assert.Contains("offline data: 1 stories, 1 users", again);
            Assert.DoesNotContain("Loaded default data", again);
            Assert.Equal("saver", StoryDataManager.LoadedData.Users.Single().Username);

            // Saved data with no part types counts as unusable: the bundled default replaces it.
            File.WriteAllText(Path.Combine(folder, "wssb.dat"), "{\"Users\":[{\"Username\":\"gone\"}]}");
            string replaced = App(folder).Run("show");
            Assert.Contains("log: Loaded default data from file", replaced);
            // The replacing default data has no users, so the saved "gone" user is dropped.
            Assert.Empty(StoryDataManager.LoadedData.Users);
            Assert.Equal(8, StoryDataManager.LoadedData.StoryPartTypes.Count);
        }

        [Fact]
        public void A2_RegisterSignsInAndOpensMyStoriesWithTheMenu()
        {
            string folder = Harness.NewDataFolder();
            var r = App(folder);
            string shown = Register(r, "ann");
            Assert.Contains("screens: sbStories", shown);
            Assert.Contains("button account: \"account\"", shown);
            Assert.Contains("button mystories: \"my stories\"", shown);
            string token = Token("ann");
            Assert.False(string.IsNullOrEmpty(token));
            // The same token is held by the user record and written to player.xml.
            Assert.Contains(token, PlayerXml());
            Assert.Equal("ann", StoryContext.Current.CurrentUsername);

            // The sign-in is kept across runs: the next start reads the token back.
            r = App(folder);
            Assert.Equal(token, StoryContext.Current.CurrentSecurityToken);

            // A name already taken, or none, registers nobody and signs nobody in.
            Register(r, "ann", "other");
            Assert.False(StoryContext.Current.UserLoggedIn);
            // Reloading scene 1 puts the runner back on the Start screen that Register begins
            // from.
            r.Run("scene 1", "frames 5");
            // With no name the flow still ends on sbStories, so only the user list and
            // UserLoggedIn show that nothing was registered.
            Assert.Contains("screens: sbStories", Register(r, "", "pw"));
            Assert.Equal(new[] { "ann" }, StoryDataManager.LoadedData.Users.Select(u => u.Username));
            Assert.False(StoryContext.Current.UserLoggedIn);
        }

        [Fact]
        public void A3_SignInNeedsTheRightPasswordAndLogoutClearsTheToken()
        {
            var r = App();
            Register(r, "bob", "right");
            Assert.Contains("screens: sbAccount", Menu(r, "account", false));
            string after = r.Run("tap logout", "frames 3", "show");
            Assert.Contains("screens: sbStories", after);
            Assert.False(StoryContext.Current.UserLoggedIn);
            // Token still finds the user record's token after logout; the check is that player.xml
            // no longer holds it.
            Assert.DoesNotContain(Token("bob"), PlayerXml());

            // Back on Start, tapping login opens the Login screen that LogIn types into.
            r.Run("scene 1", "frames 5", "tap login", "frames 2");
            string wrong = LogIn(r, "bob", "wrong");
            Assert.Contains("login failed. try again.", wrong);
            Assert.Contains("screens: Login", wrong);
            Assert.False(StoryContext.Current.UserLoggedIn);

            string right = LogIn(r, "bob", "right");
            Assert.Contains("screens: sbStories", right);
            Assert.Equal(Token("bob"), StoryContext.Current.CurrentSecurityToken);
            Assert.Contains(Token("bob"), PlayerXml());
        }

        [Fact]
        public void A4_AccountShowsTheUserAndTheNewPasswordSignsIn()
        {
            var r = App();
            Register(r, "cy", "old");
            Assert.Contains("text username: \"cy\"", Menu(r, "account", false));
            // The save on the password screen returns to sbAccount, which is checked before
            // logout.
            r.Run("tap password", "frames 2", "type password new", "tap save", "frames 3");
            Assert.Contains("screens: sbAccount", r.Run("show"));
            r.Run("tap logout", "frames 3");

            r.Run("scene 1", "frames 5", "tap login", "frames 2");
            // After the change, the old password fails and the new one signs in.
            Assert.Contains("login failed. try again.", LogIn(r, "cy", "old"));
            Assert.Contains("screens: sbStories", LogIn(r, "cy", "new"));
            Assert.True(StoryContext.Current.UserLoggedIn);
        }

        [Fact]
        public void A5_FollowedAuthorsAreListedAndAnAuthorsPublicStoriesShow()
        {
            var r = App();
            Register(r, "writer");
            // Tapping MenuBacking after Register reaches the story list, as A6 shows with its
            // empty-list text.
            r.Run("tap MenuBacking", "frames 65");
            NewStory(r, "Open Tale", true);
            // After the story detail the menu is closed, so Menu opens it before choosing my
            // stories.
            Menu(r, "mystories");
            NewStory(r, "Secret Tale");

            // Scene 1 returns to Start, so a second user can register in the same run.
            r.Run("scene 1", "frames 5");
            Register(r, "reader");
            Menu(r, "account", false);
            // A new user follows nobody, so the list has no Row clones.
            Assert.Empty(Rows(r.Run("tap follows", "frames 3", "show"), "Row"));
            // An unknown name and a second follow of the same author add nothing.
            foreach (string name in new[] { "nobody", "writer", "writer" })
                r.Run("tap add", "frames 2", "type username " + name, "tap save", "frames 3");
            string followed = r.Run("show");
            Assert.Contains("screens: FollowedAuthors", followed);
            Assert.Equal(new[] { "button Row(Clone): \"writer\"" }, Rows(followed, "Row"));

            string stories = r.Run("tap writer", "frames 3", "show");
            Assert.Contains("screens: AuthorStories", stories);
            // Only the followed author's public story is listed, and its row reads the title, then
            // the author.
            Assert.Equal(new[] { "button Story(Clone): \"Open Tale writer\"" }, Rows(stories, "Story"));
        }

        [Fact]
        public void A6_MyStoriesListedAndTheWizardCreatesAStory()
        {
            var r = App();
            Register(r, "dee");
            string empty = r.Run("tap MenuBacking", "frames 65", "show");
            Assert.Contains("text Empty: \"no stories yet\"", empty);

            string detail = NewStory(r, "First Tale");
            Assert.Contains("screens: StoryDetail", detail);
            // The detail shows the title inside quote marks, hence the doubled quotes.
            Assert.Contains("text StoryTitle: \"\"First Tale\"\"", detail);
            var story = Story("First Tale");
            Assert.Equal("dee", story.Author);
            Assert.Equal("about First Tale", story.Description);
            // The wizard was not asked to make the story public, so IsPublic stays false.
            Assert.False(story.IsPublic);

            string mine = Menu(r, "mystories");
            Assert.Equal(new[] { "button Row(Clone): \"First Tale\"" }, Rows(mine, "Row"));
            Assert.DoesNotContain("no stories yet", mine);
            Assert.Contains("text StoryTitle: \"\"First Tale\"\"", r.Run("tap First Tale", "frames 3", "show"));
        }

        [Fact]
        public void A7_StoryDetailOffersPartTypesSavesSettingsAndLeadsFromABranchToItsParent()
        {
            var r = App();
            Register(r, "eve");
            r.Run("tap MenuBacking", "frames 65");
            NewStory(r, "Main");
            // Settings overwrites the wizard's title and description, so later lookups must use
            // "Main Tale".
            r.Run("tap Settings", "frames 3", "type title Main Tale", "type description all about it", "tap save", "frames 3");
            Assert.Contains("text StoryTitle: \"\"Main Tale\"\"", r.Run("show"));
            Assert.Equal("all about it", Story("Main Tale").Description);

            string[] types = Rows(r.Run("tap add part", "frames 3", "show"), "Row");
            // Nine rows are offered while A1 counts eight part types in LoadedData; "the story
            // ends" comes last.
            Assert.Equal(9, types.Length);
            Assert.Contains("button Row(Clone): \"the player shoots all targets\"", types);
            Assert.Equal("button Row(Clone): \"the story ends\"", types.Last());

            Assert.Contains("screens: pChoice", r.Run("tap the player makes a choice", "frames 3", "show"));
            r.Run("type question Which way?", "tap add option", "frames 3", "type option Left", "tap continue", "tap save", "frames 3");
            r.Run("tap save", "frames 3");
            string detail = r.Run("show");
            Assert.Equal(new[] { "button Part(Clone): \"Which way?\"" }, Rows(detail, "Part"));
            // A top-level story shows no main story button; only the branch's detail has one.
            Assert.DoesNotContain("mainstory", detail);

            // The new-branch option got a child story; its detail leads back to the parent.
            var child = Story("Left");
            Assert.True(child.IsChildStory);
            Assert.Equal(Story("Main Tale").StoryID, child.ParentID);
            // Tapping the part opens the choice again, where open branch goes to the child story's
            // detail.
            string branch = r.Run("tap Which way?", "frames 3", "tap open branch", "frames 3", "show");
            Assert.Contains("text StoryTitle: \"\"Left\"\"", branch);
            Assert.Contains("button mainstory: \"main story\"", branch);
            string parent = r.Run("tap main story", "frames 3", "show");
            Assert.Contains("text StoryTitle: \"\"Main Tale\"\"", parent);
            Assert.DoesNotContain("mainstory", parent);
        }

        /// <summary>A signed-in user with a new story open at the editor of a new part of that type.</summary>
        static CommandRunner NewPart(string user, string partType, string character = null)
        {
            var r = App();
            Register(r, user);
            // The menu is still open from Register, so my characters is opened without tapping
            // Menu, and my stories then reopens the menu.
            if (character != null)
            {
                Menu(r, "mycharacters", false);
                r.Run("tap NewCharacter", "frames 5", "tap rename", "frames 2", "type name " + character, "tap done", "frames 3", "tap save", "frames 5");
                Menu(r, "mystories");
            }
            else
            {
                // With no character to make, closing the menu reaches the story list where
                // NewStory starts.
                r.Run("tap MenuBacking", "frames 65");
            }
            // The title is the user name plus " story", the name SavedTalk looks up.
            NewStory(r, user + " story");
            r.Run("tap add part", "frames 3", "tap " + partType, "frames 3");
            return r;
        }

        static Talk SavedTalk(string user)
        {
            // Single fails unless the story has exactly one part; narration parts are read as Talk
            // too, as A9 does.
            return (Talk)Story(user + " story").StoryParts.Single().PartData;
        }

        [Fact]
        public void A8_DialogueLinesAreAddedEditedAndDeleted()
        {
            var r = NewPart("fay", "characters talk", "Guide");
            Assert.Contains("no lines yet", r.Run("show"));
            r.Run("tap add line", "frames 3", "type talk Hello", "tap save", "frames 3");
            r.Run("tap add line", "frames 3", "type talk Bye", "tap save", "frames 3");
            string lines = r.Run("show");
            // A line added before any pick shows the "select character" placeholder with emotion
            // happy0.
            Assert.Contains("button Line(Clone): \"select character (happy0) \"Hello\" ...\"", lines);
            Assert.Contains("button Line(Clone): \"select character (happy0) \"Bye\" ...\"", lines);

            // A row's label quotes the line's text, so the tap names the row with its quotes.
            r.Run("tap \"Hello\"", "frames 3", "tap character", "frames 3", "tap Guide", "frames 2");
            r.Run("tap emotion", "frames 3", "tap sad2", "frames 2", "type talk Hi again", "tap save", "frames 3");
            Assert.Contains("button Line(Clone): \"Guide (sad2) \"Hi again\" ...\"", r.Run("show"));

            // A swipe to the right opens the last line's menu, whose delete removes it.
            Assert.Contains("button Delete: \"delete\"", r.Run("swipe Line(Clone) 300 0", "frames 3", "show"));
            string after = r.Run("tap Delete", "frames 3", "show");
            Assert.Single(Rows(after, "Line"));
            Assert.DoesNotContain("Bye", after);

            var line = SavedTalk("fay").Lines.Single();
            Assert.Equal("Hi again", line.Text);
            Assert.Equal("Guide", line.CharacterName);
            // The saved emotion is the enum value stored as an int.
            Assert.Equal((int)CharacterEmotions.sad2, line.EmotionID);
            Assert.Equal("Dialogue", Story("fay story").StoryParts.Single().Type);
            // The saved part reopens in the dialogue editor.
            string reopened = r.Run("tap Back", "frames 3", "tap Hi again", "frames 3", "show");
            Assert.Contains("screens: pTalk", reopened);
            Assert.Single(Rows(reopened, "Line"));
            // The line's picker handed the pick to the editor; "my characters" still opens the builder.
            Menu(r, "mycharacters");
            Assert.Contains("button rename: \"Guide\"", r.Run("tap Guide", "frames 3", "show"));
        }

        [Fact]
        public void A9_NarrationLinesAreAddedEditedAndDeleted()
        {
            var r = NewPart("gil", "the narrator tells");
            Assert.Contains("screens: pNarration", r.Run("show"));
            foreach (string text in new[] { "Once", "Twice", "Thrice" })
                r.Run("tap add line", "frames 3", "type talk " + text, "tap save", "frames 3");
            Assert.Equal(3, Rows(r.Run("show"), "Line").Length);

            // The middle line is swiped open and deleted; the line after it then edits in its place.
            var middle = UnityEngine.Object.FindObjectsOfType<NarrationPageDisplayItem>().Single(i => i.Data.Text == "Twice");
            EngineHost.Drag(middle.gameObject, new Vector2(300, 0));
            r.Run("frames 3");
            EngineHost.Tap(middle.DeleteButton.gameObject);
            r.Run("frames 3");
            // The delete is saved at once: the saved lines lose "Twice" without any save tap.
            Assert.Equal(new[] { "Once", "Thrice" }, SavedTalk("gil").Lines.Select(l => l.Text));
            r.Run("tap \"Thrice\"", "frames 3", "type talk Three times", "tap save", "frames 3");
            string after = r.Run("show");
            // Narration rows have no character or emotion, only the quoted text and an ellipsis.
            Assert.Equal(new[] { "button Line(Clone): \"\"Once\" ...\"", "button Line(Clone): \"\"Three times\" ...\"" }, Rows(after, "Line"));
            Assert.Equal(new[] { "Once", "Three times" }, SavedTalk("gil").Lines.Select(l => l.Text));
            Assert.Equal("Narration", Story("gil story").StoryParts.Single().Type);
            // The story detail labels this part by its line count, here "2 lines".
            Assert.Contains("screens: pNarration", r.Run("tap Back", "frames 3", "tap 2 lines", "frames 3", "show"));
        }
    }
}
