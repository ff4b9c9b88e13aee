/*
 * Tests the story data model's round trip through XML and JSON, the UI screen manager's navigation
 * history and view data, ActionTimer, and SelectionList. Tests that touch engine state call
 * EngineHost.Reset first and then advance time with EngineHost.Step. For the timers, Tick moves
 * the clock a quarter second and then updates each timer by hand, so ratios change in steps of
 * 0.25.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelveRio.Core;
using Evlanix.StoryBuilder;
using Evlanix.StoryBuilder.Data.StoryParts;
using Evlanix.StoryBuilder.StoryParts;
using Example;
using Newtonsoft.Json;
using Selnetor;
using TordaVik.StoryBuilder;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The data model's transport, the screen manager's history and view data, and the timer and
    /// list of BelveRio.Core.
    /// </summary>
    public class ModelAndFrameworkTests
    {
        /// <summary>
        /// Builds one story with one part of each type, so serialization has to carry every
        /// concrete subclass of StoryPartBase. The single location object is shared by several
        /// parts.
        /// </summary>
        static StoryExport StoryWithEveryPart()
        {
            var here = new MeetingLocation { Position = new MapCoord { X = 12.5f, Y = 0, Z = -3.25f } };
            var parts = new StoryPartBase[]
            {
                new Talk { PartTypeID = 1, Lines = new List<TalkLine> { new TalkLine { TransportIndex = 0, Text = "Hi", CharacterName = "Kit", CharacterID = 4, EmotionID = 3 } } },
                new Meeting { PartTypeID = 3, Location = here, Characters = new List<MeetingCharacter> { new MeetingCharacter { ID = 4 } } },
                new GoTo { PartTypeID = 4, Location = here },
                new FindObject { PartTypeID = 5, Locations = new List<MeetingLocation> { here, here }, Item = new InventoryObject { Id = 9, Title = "Key", Width = 1.5 } },
                new Choice { PartTypeID = 6, ChoiceQuestion = "Which?", Options = new List<ChoiceOption> { new ChoiceOption { DisplayText = "left", Type = ChoiceOptionType.StartNewStory, NewStoryId = 8 } } },
                new CustomAction { PartTypeID = 8, ActionName = "ShootStuff", Properties = new List<StringKeyVal> { new StringKeyVal { Key = "count", Value = "3" } }, Locations = new List<MeetingLocation> { here } },
                new End { PartTypeID = 7, DisplayText = "Bye", AwardExperiencePoints = 20 }
            };
            // The same inventory list is attached to every exported part. StoryPartID comes from
            // index i + 1, so the seven parts are numbered 1 to 7.
            var items = new List<InventoryObject> { new InventoryObject { Id = 9, Title = "Key", StoryPartRelationship = StoryInventoryRelationship.ReceivedOnPlay } };
            return new StoryExport
            {
                StoryID = 5,
                Title = "All",
                IsPublic = true,
                Characters = new List<StoryCharacterExport> { new StoryCharacterExport { Id = 4, Name = "Kit", Parts = new List<CharacterPartExport> { new CharacterPartExport { ID = "h1", Part = "head", Color = "#FF0000" } } } },
                StoryParts = parts.Select((p, i) => new StoryExportPart { Type = p.GetType().Name, PartData = p, StoryID = 5, StoryPartID = i + 1, Inventory = items }).ToList()
            };
        }

        [Fact]
        public void AStoryWithEveryPartTypeRoundTripsThroughXmlAndJson()
        {
            var story = StoryWithEveryPart();
            // The original's JSON is the baseline. Each copy is serialized again and compared with
            // it, which checks every field and not just the part types.
            string json = JsonConvert.SerializeObject(story);

            // The XML service works on a list, so the story is wrapped in a list and unwrapped
            // again with Single.
            var fromXml = UnityXmlService<List<StoryExport>>.Deserialize(UnityXmlService<List<StoryExport>>.Serialize(new List<StoryExport> { story })).Single();
            var fromJson = JsonConvert.DeserializeObject<StoryExport>(json);
            foreach (var copy in new[] { fromXml, fromJson })
            {
                // Compares the runtime types of the parts in order. It fails if any part comes
                // back as a different type than it was written as.
                Assert.Equal(story.StoryParts.Select(p => p.PartData.GetType()), copy.StoryParts.Select(p => p.PartData.GetType()));
                Assert.Equal(json, JsonConvert.SerializeObject(copy));
            }
        }

        [Fact]
        public void ScreenManagerBackClosesAModalFirstThenReturns()
        {
            EngineHost.Reset();
            var manager = Build.Add<UIScreenManager>("UI");
            // All three screens are children of the manager's transform, and all are registered
            // before the first Step.
            var screens = new[] { "A", "B", "M" }.ToDictionary(n => n, n => Build.Screen(n, manager.transform).gameObject);
            foreach (var screen in screens)
                manager.Screens.Add(new ScreenRegistration { Name = screen.Key, Screen = screen.Value.GetComponent<RectTransform>() });
            EngineHost.Step();

            // SetScreenImmediately shows A at once. The switch to B is checked only after a Step,
            // while the modal is checked with no Step and leaves B active underneath it.
            manager.SetScreenImmediately("A");
            manager.SwitchToScreen("B");
            EngineHost.Step();
            Assert.True(screens["B"].activeSelf && !screens["A"].activeSelf);
            manager.OpenModalScreen("M");
            Assert.True(screens["M"].activeSelf && screens["B"].activeSelf);

            // The first Back only closes the modal. History still lists B then A, newest first.
            manager.Back();
            EngineHost.Step();
            Assert.True(!screens["M"].activeSelf && screens["B"].activeSelf);
            Assert.Equal(new[] { "B", "A" }, manager.History);
            manager.Back();
            EngineHost.Step();
            Assert.True(screens["A"].activeSelf && !screens["B"].activeSelf);
            // Back with only A left in history keeps A active, and the history shrinks to just A.
            manager.Back();
            EngineHost.Step();
            Assert.True(screens["A"].activeSelf);
            Assert.Equal(new[] { "A" }, manager.History);

            // "12" is stored as a string but read back as the long 12. A missing key gives the
            // type's default: 0 for long and null for a class.
            manager.SetViewData("storyid", "12");
            manager.SetViewData("part", 3L);
            Assert.Equal(12L, manager.GetViewData<long>("storyid"));
            Assert.Equal(3L, manager.GetViewData<long>("part"));
            Assert.Equal(0L, manager.GetViewData<long>("missing"));
            Assert.Null(manager.GetViewData<StoryExport>("missing"));
        }

        /// <summary>
        /// Steps the engine clock by 0.25 seconds and then updates each timer, so four ticks equal
        /// one second of a 1-second timer.
        /// </summary>
        static void Tick(params ActionTimer[] timers)
        {
            EngineHost.Step(0.25f);
            foreach (var timer in timers)
                timer.Update();
        }

        [Fact]
        public void ActionTimerExpiresOnceAndKeepsARestartFromItsCallback()
        {
            EngineHost.Reset();
            int fired = 0;
            ActionTimer timer = null;
            // The callback checks that the timer is already disabled when it fires. On the first
            // firing only, it resets and restarts the timer.
            timer = new ActionTimer(1f, () =>
            {
                Assert.False(timer.Enabled);
                if (++fired == 1)
                {
                    timer.Reset();
                    timer.Start();
                }
            });
            // A Tick before Start leaves the timer disabled with zero elapsed time.
            Tick(timer);
            Assert.False(timer.Enabled);
            Assert.Equal(0f, timer.Elapsed);

            timer.Start();
            // Three ticks reach 0.75. The fourth reaches 1 second and fires, and the callback's
            // restart leaves the timer enabled at ratio 0.
            Tick(timer); Tick(timer); Tick(timer);
            Assert.Equal(0.75f, timer.Ratio);
            Tick(timer);
            Assert.Equal(1, fired);
            Assert.True(timer.Enabled);
            Assert.Equal(0f, timer.Ratio);
            // Four of these six ticks expire the timer a second time without a restart. The last
            // two leave it disabled and held at ratio 1.
            for (int i = 0; i < 6; i++)
                Tick(timer);
            Assert.Equal(2, fired);
            Assert.False(timer.Enabled);
            Assert.Equal(1f, timer.Ratio);
            timer.Reset();
            Assert.Equal(0f, timer.Ratio);
        }

        [Fact]
        public void ActionTimerLoopsRunsBackAndCountsUnscaledTimeInAccurateMode()
        {
            EngineHost.Reset();
            int fired = 0;
            // With Loop and AlternateDirection, the ratio rises to 1 at tick 4, falls to 0 at tick
            // 8, then rises again. The callback fires at each end, which gives 2 firings over nine
            // ticks.
            var swing = new ActionTimer(1f, () => fired++) { Loop = true, AlternateDirection = true };
            var ratios = new List<float>();
            swing.Start();
            for (int i = 0; i < 9; i++)
            {
                Tick(swing);
                ratios.Add(swing.Ratio);
            }
            Assert.Equal(new[] { 0.25f, 0.5f, 0.75f, 1f, 0.75f, 0.5f, 0.25f, 0f, 0.25f }, ratios);
            Assert.Equal(2, fired);
            Assert.True(swing.Enabled);

            var game = new ActionTimer(1f, null);
            var menu = new ActionTimer(1f, null) { AccurateMode = true };
            game.Start();
            menu.Start();
            // At time scale 0.001 the scaled delta is 0.00025, so the game timer barely moves
            // while the AccurateMode timer counts the unscaled 0.25. The scale is restored before
            // the asserts, so a failing assert can't leave it changed.
            Time.timeScale = 0.001f;
            Tick(game, menu);
            Time.timeScale = 1f;
            Assert.True(game.Elapsed < 0.001f);
            Assert.Equal(0.25f, menu.Elapsed);
        }

        [Fact]
        public void SelectionListRollsOverOnlyWhenAllowed()
        {
            // Both lists start at index 0. Prev at the start leaves plain on "a", but round wraps
            // to "c", and Next from the last item wraps round back to 0.
            var plain = new SelectionList<string> { "a", "b", "c" };
            var round = new SelectionList<string> { AllowRollOver = true };
            round.AddRange(plain);
            Assert.Equal("a", plain.CurrentValue);

            plain.Prev();
            round.Prev();
            Assert.Equal("a", plain.CurrentValue);
            Assert.Equal("c", round.CurrentValue);
            round.Next();
            Assert.Equal(0, round.CurrentIndex);

            // plain moves to "b" with a next item still available, then to "c" with none. A
            // further Next stays on "c".
            plain.Next();
            Assert.True(plain.IsNextAvailable());
            plain.Next();
            Assert.False(plain.IsNextAvailable());
            plain.Next();
            Assert.Equal("c", plain.CurrentValue);
        }
    }
}
