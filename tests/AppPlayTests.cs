/*
 * Plays stories in the app from start to end. Each test builds its stories with the static helpers
 * and writes them into a data file, together with the default start data and a "Guide" character
 * owned by "ann". It then starts the app on that folder and drives it with runner commands: menu
 * taps, hero moves and frame steps. Results are read from the shown screen text, from
 * StoryContext.Current and from the player state file. StartWith sets the folder field, and
 * SavedState and the restart in the last test both read it, so StartWith has to run first in every
 * test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using Example;
using Newtonsoft.Json;
using Selnetor;
using Selnetor.OfflineData;
using TordaVik.StoryBuilder;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Playing stories. The stories are written into the app's data file (the store's
    /// JSON form) before the start, by the author "ann" who owns the character "Guide".
    /// </summary>
    public class AppPlayTests
    {
        /// <summary>
        /// Data folder of the current run, fresh for each StartWith call.
        /// </summary>
        string folder;

        /// <summary>
        /// Writes the data file, then starts the app on it and leaves it five frames into scene 1;
        /// the returned runner drives the rest of the test.
        /// </summary>
        CommandRunner StartWith(params StoryExport[] stories)
        {
            folder = Harness.NewDataFolder();
            Directory.CreateDirectory(folder);
            // The default start data from the build output is the base, so its own stories, such
            // as the "Welcome storybuilder" one the list shows, sit before the test's stories.
            var store = JsonConvert.DeserializeObject<OfflineDataStore>(File.ReadAllText(
                Path.Combine(AppContext.BaseDirectory, "Resources", "data", "default_start.json")));
            store.Stories.AddRange(stories);
            // Replaces whatever the default data holds for "ann". Id 1 is the id that Meet puts in
            // its MeetingCharacter, and "Guide" is the speaker name the Talk lines use.
            store.Characters["ann"] = new List<StoryCharacterExport>
            {
                new StoryCharacterExport { Id = 1, Name = "Guide", Parts = new List<CharacterPartExport>() }
            };
            File.WriteAllText(Path.Combine(folder, "wssb.dat"), JsonConvert.SerializeObject(store));
            // LoadedUrls is static and outlives a test. Without this clear, a story loaded in an
            // earlier run would count as already loaded, and the last test checks exactly that a
            // loaded story is skipped.
            StoryLoader.LoadedUrls.Clear();
            var runner = Harness.Start("app", folder);
            runner.Run("scene 1", "frames 5");
            return runner;
        }

        static StoryExport Story(long id, string title, params StoryExportPart[] parts)
        {
            // Every story made here is public and by "ann"; a story built without this helper
            // keeps IsPublic false.
            return new StoryExport { StoryID = id, Title = title, Author = "ann", IsPublic = true, StoryParts = parts.ToList() };
        }

        static StoryExportPart Part(string type, StoryPartBase data, params InventoryObject[] items)
        {
            return new StoryExportPart { Type = type, PartData = data, Inventory = items.ToList() };
        }

        /// <summary>Lines "Name: text" are spoken by Name with emotion, others narrated.</summary>
        static StoryExportPart Talk(string type, CharacterEmotions emotion, params string[] lines)
        {
            // Each line is split at the first ": " only, so later ": " stay in the text. "Guide:
            // Hello there." gives name "Guide" and text "Hello there.", while "The night falls."
            // stays whole with a null name. Every line gets the same emotion.
            return Part(type, new Talk
            {
                Lines = lines.Select(l => l.Split(new[] { ": " }, 2, StringSplitOptions.None)).Select(w => new TalkLine
                {
                    CharacterName = w.Length > 1 ? w[0] : null,
                    Text = w[w.Length - 1],
                    EmotionID = (int)emotion
                }).ToList()
            });
        }

        static MeetingLocation At(float x, float z)
        {
            // Only X and Z are set, so a point At(20, 0) is expected in the world at (20, 0, 0).
            return new MeetingLocation { Position = new MapCoord { X = x, Z = z } };
        }

        static InventoryObject Item(long id, string title, StoryInventoryRelationship relationship)
        {
            return new InventoryObject { Id = id, Title = title, StoryPartRelationship = relationship };
        }

        static StoryExportPart Meet(float x, float z, params InventoryObject[] items)
        {
            // The single character is id 1, the Guide.
            var meeting = new Meeting { Location = At(x, z), Characters = new List<MeetingCharacter> { new MeetingCharacter { ID = 1 } } };
            return Part("Player.Meets", meeting, items);
        }

        static StoryExportPart End(string text, int xp, params InventoryObject[] items)
        {
            return Part("End", new End { DisplayText = text, AwardExperiencePoints = xp }, items);
        }

        static StoryExportPart Custom(string action, string target, params MeetingLocation[] locations)
        {
            var data = new CustomAction { ActionName = action, Locations = locations.ToList() };
            // A null target sets no "target" property at all, rather than an empty one.
            if (target != null)
                data.SetProperty("target", target);
            return Part("Custom", data);
        }

        static GameObject Obj(string name)
        {
            // Searches inactive objects too and takes the last match, so among clones of one name
            // the last listed wins; it throws when nothing matches.
            return EngineHost.SceneObjects(true).Last(o => o.name == name);
        }

        /// <summary>Opens the app menu and taps one of its entries.</summary>
        static string Menu(CommandRunner runner, string entry)
        {
            // The 65-frame waits let the menu finish sliding in and out; the result is the screen
            // dump after the entry has opened.
            return runner.Run("tap Menu", "frames 65", "tap " + entry, "frames 65", "show");
        }

        /// <summary>The player state file once the save running in the background has ended.</summary>
        string SavedState(CommandRunner runner)
        {
            // Polls for at most 100 frames while the FileSaving indicator is active, then reads
            // the file regardless.
            for (int i = 0; i < 100 && Obj("FileSaving").activeSelf; i++)
                runner.Run("frames 1");
            return File.ReadAllText(Path.Combine(folder, "playerstate.xml"));
        }

        /// <summary>
        /// Checks that the arrow is on, that its target has this name and exact position, and that
        /// it faces that position. A dot product above 0.99 keeps the angle under about 8 degrees.
        /// </summary>
        static void AssertArrowPointsAt(string target, Vector3 position)
        {
            var arrow = Obj("HelperArrow");
            Assert.True(arrow.activeSelf);
            Assert.Equal(target, arrow.GetComponent<PlayerDestinationHelper>().CurrentTarget.name);
            Assert.Equal(position, arrow.GetComponent<PlayerDestinationHelper>().CurrentTarget.position);
            Assert.True(Vector3.Dot(arrow.transform.forward, (position - arrow.transform.position).normalized) > 0.99f);
        }

        [Fact]
        public void PublicStoryPlaysLineByLineAndItsEndAwardsExperienceAndItems()
        {
            // Story 3 is built without the Story helper, so IsPublic stays false and the list must
            // leave it out.
            var runner = StartWith(
                Story(2, "Guide's tale", Meet(20, 0),
                    Talk("Dialogue", CharacterEmotions.sad2, "Guide: Hello there.", "Guide: Take this lantern."),
                    Talk("Narration", CharacterEmotions.Idle, "The night falls."),
                    End("Well done", 25, Item(1, "Lantern", StoryInventoryRelationship.ReceivedOnPlay))),
                new StoryExport { StoryID = 3, Title = "Secret draft", Author = "ann", StoryParts = new List<StoryExportPart>() });
            string list = Menu(runner, "stories");
            Assert.Contains("screens: Stories", list);
            Assert.Contains("\"Guide's tale ann\"", list);
            Assert.Contains("\"Welcome storybuilder\"", list);
            Assert.DoesNotContain("Secret draft", list);

            // Moving the hero onto the meeting point at (20, 0) ends the meeting, and the dialogue
            // part starts.
            string talk = runner.Run("tap Guide's tale", "move Hero 20 1 0", "frames 2", "show");
            Assert.Contains("button Dialog: \"Guide : Hello there.\"", talk);
            // While a talk part shows, the game is paused.
            Assert.True(Time.timeScale < 0.001f);
            var guide = UnityEngine.Object.FindObjectsOfType<DynamicCharacter>().Single(c => c.name == "Guide");
            // The part's emotion reaches the speaker's mouth.
            Assert.Equal(CharacterEmotions.sad2, guide.GetComponentInChildren<MouthManager>().TargetEmotion);
            var talkCam = Obj("TalkCamera").GetComponent<Camera>();
            var playerCam = Obj("PlayerCamera").GetComponent<Camera>();
            Vector3 head = guide.GetHead().transform.position;
            Assert.True(talkCam.gameObject.activeSelf && talkCam.enabled && !playerCam.enabled);
            // The talk camera must be within 4 units of the speaker's head and face it, a dot
            // product above 0.8 being about 37 degrees at most.
            Assert.True(Vector3.Distance(talkCam.transform.position, head) < 4);
            Assert.True(Vector3.Dot(talkCam.transform.forward, (head - talkCam.transform.position).normalized) > 0.8f);

            // Each tap on Dialog moves on one line. After the last dialogue line the narration
            // part follows, and the player camera comes back.
            Assert.Contains("button Dialog: \"Guide : Take this lantern.\"", runner.Run("tap Dialog", "show"));
            Assert.Contains("button Narration: \"The night falls.\"", runner.Run("tap Dialog", "show"));
            Assert.True(!talkCam.gameObject.activeSelf && playerCam.enabled);
            Assert.Contains("button EndDisplay: \"Well done 25 Lantern\"", runner.Run("tap Narration", "show"));
            // The end screen shows the award, but nothing is granted until it is tapped.
            Assert.Equal(0, StoryContext.Current.PlayerExperiencePoints);

            runner.Run("tap EndDisplay", "frames 3");
            Assert.False(Obj("EndDisplay").activeSelf);
            Assert.Equal(25, StoryContext.Current.PlayerExperiencePoints);
            Assert.Equal(new[] { "Lantern" }, StoryContext.Current.PlayerInventory.Select(i => i.Title));
            // The saved XML holds the experience, the item and the story marked as completed.
            string state = SavedState(runner);
            Assert.Contains("<ExperiencePoints>25</ExperiencePoints>", state);
            Assert.Contains("<Title>Lantern</Title>", state);
            Assert.Contains("<StoryId>2</StoryId>", state);
            Assert.Contains("<Completed>true</Completed>", state);
        }

        [Fact]
        public void MeetingFindingAndGoingEndWhenTheHeroArrivesAndApplyTheItems()
        {
            // Two battery points, both to be collected before the part ends.
            var find = new FindObject { Item = new InventoryObject { Id = 1, Title = "Battery" }, Locations = new List<MeetingLocation> { At(10, 10), At(-10, 10) } };
            var runner = StartWith(Story(4, "Errands",
                Meet(20, 0, Item(7, "Coin", StoryInventoryRelationship.ReceivedOnPlay)),
                Part("Player.Finds", find),
                Part("Player.Goes", new GoTo { Location = At(0, 30) }, Item(7, "Coin", StoryInventoryRelationship.RemovedFromUserOnPlay),
                    Item(8, "Gem", StoryInventoryRelationship.RequiredToPlay), Item(9, "Map", StoryInventoryRelationship.ReceivedOnPlay))));
            Menu(runner, "stories");
            runner.Run("tap Errands", "frames 2");
            // The arrow leads to the current part only, which is the meeting first.
            AssertArrowPointsAt("MeetPart(Clone)", new Vector3(20, 0, 0));
            // The Guide is expected at x 30, not at the meeting point's x 20.
            Assert.Equal(30, UnityEngine.Object.FindObjectsOfType<DynamicCharacter>().Single(c => c.name == "Guide").transform.position.x);

            runner.Run("move Hero 20 1 0", "frames 2");
            // The meeting's ReceivedOnPlay item is granted as soon as the meeting ends.
            Assert.Equal(new[] { "Coin" }, StoryContext.Current.PlayerInventory.Select(i => i.Title));
            AssertArrowPointsAt("Battery(Clone)", new Vector3(10, 0, 10));
            // Picking up the first battery prompts with its title. One battery stays in the scene,
            // and the arrow moves on to it.
            Assert.Contains("text PromptText: \"Battery\"", runner.Run("move Hero 10 1 10", "frames 2", "show"));
            Assert.Single(UnityEngine.Object.FindObjectsOfType<InventoryItemInfo>());
            AssertArrowPointsAt("Battery(Clone)", new Vector3(-10, 0, 10));
            runner.Run("move Hero -10 1 10", "frames 2");
            AssertArrowPointsAt("GoToPart(Clone)", new Vector3(0, 0, 30));

            // Without the required Gem the hero walks in and nothing happens.
            Assert.Contains("log: missing Gem", runner.Run("move Hero 0 1 30", "frames 2", "show"));
            // Arriving without the required item leaves the part open and the Coin in place.
            AssertArrowPointsAt("GoToPart(Clone)", new Vector3(0, 0, 30));
            Assert.Equal(new[] { "Coin" }, StoryContext.Current.PlayerInventory.Select(i => i.Title));

            // Given the Gem, the hero walks in again.
            StoryContext.Current.GiveItemToPlayer(8);
            // The hero steps out to the origin first, so reaching (0, 30) is a new arrival.
            runner.Run("move Hero 0 1 0", "frames 2", "move Hero 0 1 30", "frames 2");
            Assert.False(Obj("HelperArrow").activeSelf);
            // The Coin is removed, the required Gem is kept and the Map is added, in that order.
            Assert.Equal(new[] { "Gem", "Map" }, StoryContext.Current.PlayerInventory.Select(i => i.Title));
            string inventory = runner.Run("tap inventory", "show");
            Assert.Contains("text Text: \"Gem\"", inventory);
            Assert.Contains("text Text: \"Map\"", inventory);
        }

        static StoryExportPart Choose(string question, long branch)
        {
            // One option of each type; only the StartNewStory option carries a branch id.
            return Part("Choice", new Choice
            {
                ChoiceQuestion = question,
                Options = new List<ChoiceOption>
                {
                    new ChoiceOption { DisplayText = "go on", Type = ChoiceOptionType.ContinueStory },
                    new ChoiceOption { DisplayText = "stop", Type = ChoiceOptionType.EndStory },
                    new ChoiceOption { DisplayText = "the cave", Type = ChoiceOptionType.StartNewStory, NewStoryId = branch }
                }
            });
        }

        [Fact]
        public void ChoicesGoOnAndANewBranchPlaysAfterTheLastPart()
        {
            // ParentID 6 makes the cave a branch of story 6.
            var cave = Story(7, "The cave", Talk("Narration", CharacterEmotions.Idle, "The branch begins."));
            cave.ParentID = 6;
            var runner = StartWith(cave, Story(6, "Crossroads", Choose("Which way?", 7), Choose("Really?", 7), Choose("Last chance?", 7),
                Talk("Narration", CharacterEmotions.Idle, "After the choice.")));
            Menu(runner, "stories");
            string menu = runner.Run("tap Crossroads", "show");
            Assert.Contains("text Question: \"Which way?\"", menu);
            Assert.Contains("button Row(Clone): \"1.  go on\"\nbutton Row(Clone): \"2.  stop\"\nbutton Row(Clone): \"3.  the cave\"", menu);
            // A shown choice pauses the game, and picking an option restores a time scale of 1.
            Assert.True(Time.timeScale < 0.001f);

            Assert.Contains("text Question: \"Really?\"", runner.Run("tap 1.  go on", "show"));
            Assert.Equal(1, Time.timeScale);
            // "stop" still moves on to the next part here. Both answered choices count as
            // completed, indices 0 and 1.
            Assert.Contains("text Question: \"Last chance?\"", runner.Run("tap 2.  stop", "show"));
            Assert.Equal(new[] { 0, 1 }, StoryContext.Current.StoryProgress[6].CompletedStoryPartIndicies);
            // Picking the branch does not start it at once: the parent's remaining narration plays
            // first, the branch plays after it, and the parent is then completed.
            string after = runner.Run("tap 3.  the cave", "show");
            Assert.Contains("button Narration: \"After the choice.\"", after);
            Assert.DoesNotContain("Question", after);
            Assert.Contains("button Narration: \"The branch begins.\"", runner.Run("tap Narration", "frames 2", "show"));
            Assert.True(StoryContext.Current.StoryProgress[6].Completed);
        }

        [Fact]
        public void CustomActionsCompleteBySuppliesTargetsAndSparkles()
        {
            var runner = StartWith(Story(5, "Works",
                Custom("BuildStuff", null, At(0, 20), At(10, 20), At(20, 20), At(30, 20)),
                Custom("GetStuff", "1", At(-10, 0), At(-20, 0)),
                Custom("ShootStuff", "2", At(0, -20)),
                Custom("Sparkles", null, At(0, -40)),
                Custom("Dance", null),
                Talk("Narration", CharacterEmotions.Idle, "All done.")));
            Menu(runner, "stories");
            // Of the four BuildStuff points, the first acts as the site and the other three as
            // supplies, so the counter aims at 3.
            Assert.Contains("text CounterText: \"BuildStuff : 0/3\"", runner.Run("tap Works", "show"));
            // Names of the build stages currently under Stages; none exist until the first
            // delivery.
            Func<string[]> stages = () => Obj("Stages").GetComponentsInChildren<BuildSiteState>().Select(s => s.name).ToArray();

            // Empty-handed at the site, and a second supply while carrying one, count for nothing.
            runner.Run("move Hero 0 1 20", "frames 2", "move Hero 10 1 20", "frames 2", "move Hero 20 1 20", "frames 2");
            // Walking over a supply point while empty-handed picks it up, so two supply targets
            // are left.
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<BuildStuffTarget>().Length);
            Assert.Empty(stages());
            Assert.Contains("text CounterText: \"BuildStuff : 1/3\"", runner.Run("move Hero 0 1 20", "frames 2", "show"));
            Assert.Single(stages());
            // Partial deliveries show a single stage other than Stage3; the third delivery leaves
            // Stage3 alone.
            Assert.NotEqual("Stage3", stages()[0]);
            Assert.Contains("text CounterText: \"BuildStuff : 2/3\"", runner.Run("move Hero 20 1 20", "frames 2", "move Hero 0 1 20", "frames 2", "show"));
            Assert.Single(stages());
            Assert.NotEqual("Stage3", stages()[0]);
            string gather = runner.Run("move Hero 30 1 20", "frames 2", "move Hero 0 1 20", "frames 2", "show");
            Assert.Equal(new[] { "Stage3" }, stages());

            // When BuildStuff is done, the next custom part starts with its own counter over its
            // two points.
            Assert.Contains("text CounterText: \"GetStuff : 0/2\"", gather);
            Assert.Contains("text CounterText: \"GetStuff : 1/2\"", runner.Run("move Hero -10 1 0", "frames 2", "show"));
            // One gather target is left after the first is collected.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<CustomActionGatherStuffTarget>());
            Assert.Contains("text CounterText: \"ShootStuff : 0/1\"", runner.Run("move Hero -20 1 0", "frames 2", "show"));

            // Reaching the shoot point finishes it: the counter goes, and the target shows its
            // Down state instead of Flying.
            string shot = runner.Run("move Hero 0 1 -20", "frames 2", "show");
            Assert.DoesNotContain("CounterText", shot);
            Assert.True(Obj("Down").activeInHierarchy && !Obj("Flying").activeInHierarchy);
            // The Sparkles action puts a sparkle on its point at ground height.
            Assert.Equal(new Vector3(0, 0, -40), Obj("Sparkle(Clone)").transform.position);
            // The sparkle part is still running after 140 frames, and within 12 more it has ended.
            Assert.DoesNotContain("All done.", runner.Run("frames 140", "show"));
            // The unregistered action completes its part at once.
            string done = runner.Run("frames 12", "show");
            // The action with no registered handler logs that it could not be resolved and ends
            // its part, so the narration follows.
            Assert.Contains("log: could not resolve action Dance", done);
            Assert.Contains("button Narration: \"All done.\"", done);
        }

        [Fact]
        public void PlayModeStartsTheIntroOnceAndTheMenusNavigate()
        {
            var runner = StartWith(Story(2, "Guide's tale", Talk("Narration", CharacterEmotions.Idle, "Once upon a time.")));
            runner.Run("tap Menu", "frames 65");
            // Before play the menu shows the builder options.
            Assert.True(Obj("BuilderOptions").activeInHierarchy && !Obj("GameOptions").activeInHierarchy);
            // Tapping the backing closes the menu, and so does picking a screen entry.
            runner.Run("tap MenuBacking", "frames 65");
            Assert.False(Obj("AppMenu").activeSelf);
            Assert.Contains("screens: sbCharacters", Menu(runner, "mycharacters"));
            Assert.False(Obj("AppMenu").activeSelf);

            // Play from the menu: the menu stays open, now with the game options, over the intro.
            string intro = Menu(runner, "world");
            // Choosing "world" plays the intro at once and marks it accomplished; the menu now
            // shows the game options.
            Assert.Contains("button Narration: \"Welcome to a world made of stories.\"", intro);
            Assert.True(Obj("GameOptions").activeInHierarchy);
            Assert.True(StoryContext.Current.HasAccomplished("rsw-intro-story"));
            // The intro's Guide is no character of its author: the player camera stays on.
            Assert.Contains("button Dialog: \"Guide : Hello!", runner.Run("tap MenuBacking", "frames 65", "tap Narration", "tap Narration", "show"));
            // The intro's Guide is not one of the author's characters, so the talk camera stays
            // off.
            Assert.True(!Obj("TalkCamera").activeSelf && Obj("PlayerCamera").GetComponent<Camera>().enabled);
            runner.Run("tap Dialog", "tap Dialog", "tap EndDisplay", "frames 2");
            // The intro's end awards 10 experience.
            Assert.Equal(10, StoryContext.Current.PlayerExperiencePoints);

            // Restore: the start position first, a minute later the position of that time.
            Assert.Contains("button Row(Clone): \"start position\"", Menu(runner, "help"));
            // "start position" puts the hero back at (0, 1, 0) and closes the menu.
            runner.Run("move Hero 5 1 5", "tap start position", "frames 65");
            Assert.Equal(new Vector3(0, 1, 0), Obj("Hero").transform.position);
            Assert.False(Obj("AppMenu").activeSelf);
            // After 1800 frames the position of that time is offered as "1 minute ago". Restoring
            // it brings back (5, 1, 5), not the later (8, 1, 8).
            runner.Run("move Hero 5 1 5", "frames 1800", "move Hero 8 1 8");
            string restore = Menu(runner, "help");
            Assert.Contains("button Row(Clone): \"1 minute ago\"", restore);
            runner.Run("tap 1 minute ago", "frames 2");
            Assert.Equal(new Vector3(5, 1, 5), Obj("Hero").transform.position);

            // Started again on the same data, play mode skips the intro; the world's story list loads a story.
            StoryLoader.LoadedUrls.Clear();
            // The restart uses the same folder, so the saved player state of the first run is
            // loaded.
            runner = Harness.Start("app", folder);
            runner.Run("scene 1", "frames 5");
            // Because the intro is already accomplished, Play starts no narration and creates no
            // StoryLoader.
            Assert.DoesNotContain("Narration", runner.Run("tap Play", "frames 2", "show"));
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<StoryLoader>());
            // The experience from the first run is kept.
            Assert.Equal(10, StoryContext.Current.PlayerExperiencePoints);
            string list = runner.Run("tap gamemenu", "frames 2", "show");
            Assert.Contains("screens: GameMenu", list);
            Assert.Contains("button Row(Clone): \"Guide's tale\"", list);
            string story = runner.Run("tap Guide's tale", "frames 2", "show");
            Assert.Contains("button Narration: \"Once upon a time.\"", story);
            // Choosing a story closes the game menu.
            Assert.DoesNotContain("GameMenu", story);
            // The intro's progress from the first run is saved again.
            Assert.Contains("<StoryId>1</StoryId>", SavedState(runner));
            // A story already loaded is not loaded again.
            Assert.DoesNotContain("Once upon a time.", runner.Run("tap Narration", "tap gamemenu", "frames 2", "tap Guide's tale", "frames 2", "show"));
        }
    }
}
