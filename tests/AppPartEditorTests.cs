using System.Collections.Generic;
using System.Linq;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using Example;
using Selnetor;
using Selnetor.OfflineData;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The app's part editors, the raw import and the characters, driven from
    /// scene 1 as a user taps through them; results are read back from the offline data.
    /// </summary>
    public class AppPartEditorTests
    {
        /// <summary>The app at "my stories", with the named characters built first.</summary>
        static CommandRunner StartApp(params string[] characters)
        {
            var runner = Harness.Start("app");
            runner.Run("scene 1", "frames 5", "tap Start", "frames 3");
            if (characters.Length == 0)
                return runner;
            // The menu slides for 2 s each way.
            runner.Run("tap Menu", "frames 65", "tap mycharacters", "frames 65");
            foreach (var name in characters)
            {
                runner.Run("tap NewCharacter", "frames 3", "tap rename", "frames 2", "type name " + name, "tap done", "frames 2",
                    "tap save", "frames 3");
            }
            runner.Run("tap Menu", "frames 65", "tap mystories", "frames 65");
            return runner;
        }

        /// <summary>A new story "Tale" with a new part of the given menu name open in its editor.</summary>
        static CommandRunner NewPart(string menuName, params string[] characters)
        {
            var runner = StartApp(characters);
            runner.Run("tap add", "frames 2", "type title Tale", "tap next", "frames 5",
                "tap add", "frames 3", "tap " + menuName, "frames 5");
            return runner;
        }

        static StoryExport Story
        {
            get { return StoryDataManager.LoadedData.Stories.Last(s => s.Title == "Tale"); }
        }

        static T Part<T>(int index = 0) where T : StoryPartBase
        {
            return (T)Story.StoryParts[index].PartData;
        }

        [Fact]
        public void MeetingSavesLastMapPointAndSelectedCharacters()
        {
            var runner = NewPart("the player meets characters", "Ann", "Bob", "Cy");
            string shown = runner.Run("tap characters", "frames 3", "tap Ann", "tap Cy", "tap ok", "frames 2",
                "mapclick 10 20", "mapclick 30 -40", "show");
            Assert.Contains("button characters: \"Ann, Cy\"", shown);
            shown = runner.Run("tap save", "frames 5", "show");
            Assert.Contains("screens: StoryDetail", shown);

            var meeting = Part<Meeting>();
            var ids = StoryDataManager.LoadedData.Characters[""].Where(c => c.Name != "Bob").Select(c => c.Id);
            Assert.Equal(ids, meeting.Characters.Select(c => c.ID));
            // Single selection: the second point replaced the first.
            Assert.Equal(30, meeting.Location.Position.X, 1);
            Assert.Equal(-40, meeting.Location.Position.Z, 1);

            // Reopened: its characters come preselected and a new pick replaces them; with no new
            // map point the saved one stays.
            shown = runner.Run("tap meet 2 characters", "frames 3", "tap characters", "frames 3", "tap Cy", "tap Bob", "tap ok",
                "frames 2", "show");
            Assert.Contains("button characters: \"Ann, Bob\"", shown);
            runner.Run("tap save", "frames 5");
            meeting = Part<Meeting>();
            Assert.Equal(2, meeting.Characters.Count);
            Assert.Equal(30, meeting.Location.Position.X, 1);
            Assert.Single(Story.StoryParts);
        }

        [Fact]
        public void GoToSavesMapPointAndReopenedPartIsSavedInPlace()
        {
            var runner = NewPart("the player goes to a place");
            string shown = runner.Run("mapclick 20 30", "tap save", "frames 5", "show");
            Assert.Contains("button Part(Clone): \"go to 20, 30\"", shown);

            // The saved part reopens with its point; a new point replaces it in the same part.
            shown = runner.Run("tap go to 20, 30", "frames 3", "mapclick -50 10", "tap save", "frames 5", "show");
            Assert.Contains("button Part(Clone): \"go to -50, 10\"", shown);
            Assert.Single(Story.StoryParts);
            Assert.Equal(10, Part<GoTo>().Location.Position.Z, 1);
        }

        [Fact]
        public void FindItemsSavesItemIdAndEveryMapPoint()
        {
            var runner = NewPart("the player finds items");
            string shown = runner.Run("tap item", "frames 2", "tap Pipe", "frames 2",
                "mapclick 10 10", "mapclick 20 -20", "mapclick 30 30", "show");
            // The button shows the picked id; the map keeps every point.
            Assert.Contains("button item: \"2\"", shown);
            Assert.Contains("screens: pFind", shown);
            runner.Run("tap save", "frames 5");

            var find = Part<FindObject>();
            Assert.Equal(2, find.Item.Id);
            Assert.Equal(new[] { 10f, 20f, 30f }, find.Locations.Select(l => (float)System.Math.Round(l.Position.X)));
            Assert.Equal("find 3 items", Story.StoryParts[0].DisplayText);
            Assert.Equal(0, Markers());

            // Reopened, the saved points get their markers back and are saved once more, not twice.
            runner.Run("tap find 3 items", "frames 3");
            Assert.Equal(3, Markers());
            runner.Run("tap save", "frames 5");
            Assert.Equal(3, Part<FindObject>().Locations.Count);
            Assert.Equal(2, Part<FindObject>().Item.Id);
        }

        static int Markers()
        {
            return EngineHost.SceneObjects(true).Count(o => o.name == "Marker(Clone)");
        }

        [Fact]
        public void ChoiceSavesQuestionAndOptionsWithANewBranchStory()
        {
            var runner = NewPart("the player makes a choice");
            string shown = runner.Run("type question Where now?",
                "tap add", "frames 2", "type option Stay", "tap save", "frames 2",
                "tap add", "frames 2", "type option Leave", "tap continue", "tap save", "frames 2", "show");
            // The question typed before adding options is kept.
            Assert.Contains("input question: \"Where now?\"", shown);
            Assert.Contains("\"Stay ContinueStory delete\"", shown);
            Assert.Contains("\"Leave StartNewStory delete\"", shown);
            runner.Run("tap save", "frames 5");

            var choice = Part<Choice>();
            Assert.Equal("Where now?", choice.ChoiceQuestion);
            Assert.Equal(new[] { ChoiceOptionType.ContinueStory, ChoiceOptionType.StartNewStory }, choice.Options.Select(o => o.Type));
            Assert.Equal(0, choice.Options[0].NewStoryId);
            var branch = StoryDataManager.LoadedData.Stories.Single(s => s.StoryID == choice.Options[1].NewStoryId);
            Assert.Equal(Story.StoryID, branch.ParentID);
            Assert.Equal("Leave", branch.Title);

            // Saved again, the option keeps its branch; reopened, it leads to its story.
            runner.Run("tap Where now?", "frames 3", "tap save", "frames 5");
            Assert.Single(StoryDataManager.LoadedData.Stories, s => s.ParentID == Story.StoryID);
            shown = runner.Run("tap Where now?", "frames 3", "tap Branch", "frames 5", "show");
            Assert.Contains("text StoryTitle: \"\"Leave\"\"", shown);
            Assert.Contains("button mainstory", shown);
        }

        [Fact]
        public void EndSavesTextAndExperienceAndNonNumericExperienceAsZero()
        {
            var runner = NewPart("the story ends");
            runner.Run("type display Goodbye", "type xp 25", "tap save", "frames 5");
            Assert.Equal(25, Part<End>().AwardExperiencePoints);
            Assert.Equal("Goodbye", Story.StoryParts[0].DisplayText);

            string shown = runner.Run("tap Goodbye", "frames 3", "show");
            Assert.Contains("input xp: \"25\"", shown);
            runner.Run("type xp lots", "tap save", "frames 5");
            Assert.Equal(0, Part<End>().AwardExperiencePoints);
            Assert.Equal("Goodbye", Part<End>().DisplayText);
        }

        [Fact]
        public void CustomPartSavesNameTextPointsAndProperties()
        {
            var runner = NewPart("a custom action");
            runner.Run("type name Sparkles", "type display Glitter", "tap save", "frames 5");
            // Reopened as a saved part, its sub-pages save into it.
            string shown = runner.Run("tap Glitter", "frames 3", "tap locations", "frames 3",
                "mapclick 10 10", "mapclick 20 -20", "tap save", "frames 5",
                "tap properties", "frames 3", "tap add", "frames 2", "type key color", "type value red", "tap save", "frames 5",
                "tap add", "frames 2", "type key size", "type value 3", "tap save", "frames 5",
                // An existing key is edited in place, found in any case.
                "tap color", "frames 2", "type key Colour", "type value blue", "tap save", "frames 5", "show");
            Assert.Contains("button Property(Clone): \"Colour blue\"", shown);
            Assert.Contains("button Property(Clone): \"size 3\"", shown);
            shown = runner.Run("tap Back", "frames 3", "show");
            Assert.Contains("input name: \"Sparkles\"", shown);
            runner.Run("type display Shiny", "tap save", "frames 5");

            Assert.Single(Story.StoryParts);
            var custom = Part<CustomAction>();
            Assert.Equal("Sparkles", custom.ActionName);
            Assert.Equal("Shiny", custom.DisplayText);
            Assert.Equal(new[] { 10f, 20f }, custom.Locations.Select(l => (float)System.Math.Round(l.Position.X)));
            Assert.Equal(new[] { "Colour=blue", "size=3" }, custom.Properties.Select(p => p.Key + "=" + p.Value));

            // A new custom part saved from its locations page, still without a name, reopens.
            shown = runner.Run("tap add", "frames 3", "tap a custom action", "frames 5", "tap locations", "frames 3",
                "mapclick 10 10", "tap save", "frames 5", "tap Back", "frames 5", "tap custom action", "frames 3", "show");
            Assert.Contains("screens: pCustom", shown);
        }

        [Fact]
        public void ShootTargetsSavesTargetTypeAndPointsAndReopensOnItsPage()
        {
            var runner = NewPart("the player shoots all targets");
            string shown = runner.Run("tap item", "frames 2", "tap Drone", "frames 2",
                "mapclick 10 10", "mapclick 20 20", "mapclick 30 30", "tap save", "frames 5", "show");
            Assert.Contains("button Part(Clone): \"player shoots 3 targets\"", shown);

            var shoot = Part<CustomAction>();
            Assert.Equal("ShootStuff", shoot.ActionName);
            Assert.Equal("2", shoot.GetProperty("target"));
            Assert.Equal(3, shoot.Locations.Count);

            // Stored as a custom part, it reopens on the shoot page with its target named; a
            // cleared map saves no points.
            shown = runner.Run("tap player shoots 3 targets", "frames 3", "show");
            Assert.Contains("screens: Shoot", shown);
            Assert.Contains("button item: \"Drone\"", shown);
            shown = runner.Run("tap clear", "tap save", "frames 5", "show");
            Assert.Contains("button Part(Clone): \"player shoots 0 targets\"", shown);
            Assert.Empty(Part<CustomAction>().Locations);
        }

        [Fact]
        public void RawImportMakesDialogueAndNarrationPartsAndNewSpeakers()
        {
            var runner = StartApp("Ann");
            string shown = runner.Run("tap add", "frames 2", "type title Tale", "tap next", "frames 5",
                "tap Settings", "frames 3", "tap import", "frames 3",
                @"type text The night was cold.\nIt was late.\nann: Who is there?\nBob Stone: Only me.\n\nAnn: Come in.\nThe door opened.",
                "tap save", "frames 5", "tap Back", "frames 5", "show");
            Assert.Contains("screens: StoryDetail", shown);
            Assert.Contains("button Part(Clone): \"3 lines\"", shown);

            Assert.Equal(new[] { "Narration", "Dialogue", "Narration" }, Story.StoryParts.Select(p => p.Type));
            var lines = Part<Talk>(1).Lines;
            Assert.Equal(new[] { "Who is there?", "Only me.", "Come in." }, lines.Select(l => l.Text));
            Assert.Equal(new[] { "The night was cold.", "It was late." }, Part<Talk>(0).Lines.Select(l => l.Text));
            // A known speaker is found in any case; an unknown one becomes a new character.
            var characters = StoryDataManager.LoadedData.Characters[""];
            Assert.Equal(new[] { "Ann", "Bob Stone" }, characters.Select(c => c.Name));
            Assert.Equal(new[] { "Ann", "Bob Stone", "Ann" }, lines.Select(l => l.CharacterName));
            Assert.Equal(characters[1].Id, lines[1].CharacterID);

            // The new speaker is built for the character lists.
            shown = runner.Run("tap Menu", "frames 65", "tap mycharacters", "frames 65", "show");
            Assert.Contains("button Row(Clone): \"Bob Stone\"", shown);
            // The rebuild leaves none of the characters built before it behind.
            var organizer = Object.FindObjectOfType<DynamicCharacterPartOrganizer>();
            Assert.All(EngineHost.SceneObjects(true).Where(o => !o.activeSelf).Select(o => o.GetComponent<DynamicCharacter>()).Where(c => c != null),
                c => Assert.Contains(c, organizer.AllCharacters));
        }

        [Fact]
        public void CharacterIsBuiltFromDefaultPartsEditedSavedRebuiltAndReopened()
        {
            var runner = StartApp();
            string shown = runner.Run("tap Menu", "frames 65", "tap mycharacters", "frames 65", "tap NewCharacter", "frames 3", "show");
            Assert.Contains("button rename: \"Unnamed\"", shown);
            Assert.Contains("text PartName: \"Head\"", shown);
            var room = Object.FindObjectOfType<CharacterBuilderRoom>();
            Assert.All(room.Character.Parts, p => Assert.EndsWith("01", p.ID));

            // Head to its next part, up to the body: next part and red; the legs selector steps
            // its own type; the eyes label colours the eyes.
            runner.Run("tap partnext", "tap partup", "tap partnext", "tap Color", "frames 2", "color ff0000", "tap Go",
                "tap LegsNext", "tap Eyes", "frames 2", "color 00ff00", "tap Go", "frames 2");
            Assert.Equal("head02 body02 legs02", string.Join(" ", new[] { "Head", "Body", "Legs" }.Select(t => room.Character.GetPart(t).ID)));
            float cameraZ = room.CharacterCamera.transform.localPosition.z;
            runner.Run("swipe ZoomIn 0 0", "swipe Surface 100 0");
            Assert.True(room.CharacterCamera.transform.localPosition.z > cameraZ);
            Assert.True(room.CharacterBodyRotation.eulerAngles.y > 180, "turned left by the swipe");
            // An upward swipe lifts the figure no higher than its range.
            runner.Run("swipe Surface 0 2000");
            Assert.Equal(1.8f, room.CharacterPosition.y, 3);

            // The per-part bars step and colour their own part.
            runner.Run("tap MouthBarNext", "tap ArmLeftBarColor", "frames 2", "color 0000ff", "tap Go", "frames 2");
            shown = runner.Run("tap rename", "frames 2", "type name Bob", "tap done", "frames 2", "tap save", "frames 3", "show");
            Assert.Contains("screens: sbCharacters", shown);
            Assert.Contains("button Row(Clone): \"Bob\"", shown);
            var saved = StoryDataManager.LoadedData.Characters[""].Single();
            Assert.Equal("Bob", saved.Name);
            Assert.Equal("FF0000", saved.GetPart("Body").Color);
            Assert.Equal("00FF00", saved.GetPart("Eyes").Color);
            Assert.Equal("mouth02", saved.GetPart("Mouth").ID);
            Assert.Equal("0000FF", saved.GetPart("ArmLeft").Color);

            // Rebuilt by the organizer from the saved parts and colours.
            var built = Object.FindObjectOfType<DynamicCharacterPartOrganizer>().GetCharacterOriginal(saved.Id);
            var parts = built.GetComponentsInChildren<DynamicCharacterPart>(true);
            Assert.Contains(parts, p => p.PartID == "head02");
            Assert.Equal(Color.red, parts.Single(p => p.PartType == BodyParts.Body).ColorChangeableRenderers[0].material.color);

            // Reopened from the list, the next head part rolls over to the first; saved in place.
            shown = runner.Run("tap Bob", "frames 3", "show");
            Assert.Contains("button rename: \"Bob\"", shown);
            runner.Run("tap partnext", "tap save", "frames 3");
            saved = StoryDataManager.LoadedData.Characters[""].Single();
            Assert.Equal("head01", saved.GetPart("Head").ID);
            Assert.Equal("body02", saved.GetPart("Body").ID);
            Assert.True(built == null, "the build it replaced is destroyed");
        }

        /// <summary>
        /// The chooser has no opener among the scripts: a program opens it through its Show
        /// methods, as here, and the user taps its cells.
        /// </summary>
        [Fact]
        public void CharacterChooserGridPicksOneOrReturnsSelectedIdsOnSave()
        {
            var runner = StartApp();
            // Built when the scene started, by the page left enabled for it.
            var cells = MobileUIManager.Current.Manager.GetScreenByName("CharacterChooser").GetComponent<CharacterChooserPage>().gridManager.Items;
            Assert.Equal(4, cells.Count);
            Assert.All(cells, c => Assert.True(c.Item.GetComponent<DynamicCharacter>() != null && c.Item.gameObject.activeSelf));
            Assert.Equal(4, cells.Select(c => c.Value).Distinct().Count());

            var ui = MobileUIManager.Current.Manager;

            // Multi pick: the preset selection shows, taps toggle cells, Save hands back the ids.
            List<string> chosen = null;
            var preset = new List<string> { cells[0].Value.ToString(), cells[1].Value.ToString() };
            CharacterChooserPage.ShowForMultiSelect("CharacterChooser", preset, ids =>
            {
                chosen = ids;
                ui.CloseModalScreen("CharacterChooser");
            });
            string shown = runner.Run("frames 2", "show");
            Assert.Contains("screens: sbStories, CharacterChooser", shown);
            Assert.Equal(new[] { true, true, false, false }, cells.Select(c => c.SelectedOverlay.gameObject.activeSelf));
            EngineHost.Tap(cells[0].gameObject);
            EngineHost.Tap(cells[3].gameObject);
            shown = runner.Run("tap Save", "frames 2", "show");
            Assert.Equal(new[] { cells[1].Value, cells[3].Value }.Select(v => v.ToString()), chosen);
            Assert.Contains("screens: sbStories\n", shown);

            // Single pick: no preset clears the selection, no Save, a tap calls back with the cell.
            CharacterGridItem picked = null;
            CharacterChooserPage.ShowForSingleSelect("CharacterChooser", null, item => picked = item);
            shown = runner.Run("frames 2", "show");
            Assert.DoesNotContain("button Save", shown);
            Assert.All(cells, c => Assert.False(c.IsSelected));
            EngineHost.Tap(cells[2].gameObject);
            Assert.Same(cells[2], picked);

            // Hidden until its first opening, as the other modals are: the multi pick still saves.
            EngineHost.LoadScene(1);
            ui = MobileUIManager.Current.Manager;
            ui.GetScreenByName("CharacterChooser").SetActive(false);
            runner.Run("frames 3");
            chosen = null;
            CharacterChooserPage.ShowForMultiSelect("CharacterChooser", new List<string>(), ids => chosen = ids);
            runner.Run("frames 2", "tap Save");
            Assert.NotNull(chosen);
        }
    }
}
