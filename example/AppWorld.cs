/*
 * Builds the game side of the app scene: body-part variants for the part organizer, the custom
 * action, shoot target and inventory registries, the character builder room, the story display
 * widgets, the playable world and the story loader's part prefabs. Most visible pieces are created
 * inactive. The only shared state is talkCamera, which World creates and TextPart reads.
 * StoryLoaderPrefab therefore has to run after World or the text parts get a null TalkCam, and
 * AppProgram calls them in that order.
 */
using System;
using BelveRio.Core;
using Selnetor;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The app scene's game side: character parts, registries, the builder room, the story displays,
    /// the world with the hero, and the prefabs the story loader builds parts from.
    /// </summary>
    public static class AppWorld
    {
        /// <summary>
        /// Null until World runs; read only by TextPart.
        /// </summary>
        static Camera talkCamera;

        /// <summary>
        /// Two placeholder variants of every body part, each with the "dot_" connectors the
        /// organizer joins them by (named after the part they join) and a colourable renderer.
        /// </summary>
        public static DynamicCharacterPartOrganizer CharacterParts()
        {
            // Placed at x = -300, on the opposite side from the builder room at x = 300.
            var organizer = Build.At<DynamicCharacterPartOrganizer>("CharacterParts", null, new Vector3(-300, 0, 0));
            foreach (BodyParts type in Enum.GetValues(typeof(BodyParts)))
            {
                // Two variants per type, named like "Head 1"; the id is the lower-case type name,
                // a fixed "0", then the index, so Head with i = 2 gives "head02".
                for (int i = 1; i <= 2; i++)
                {
                    var part = Build.Add<DynamicCharacterPart>(type + " " + i, organizer.transform);
                    part.PartType = type;
                    part.PartID = type.ToString().ToLowerInvariant() + "0" + i;
                    // The only colourable renderer is a MeshRenderer added to the part's own
                    // object.
                    part.ColorChangeableRenderers = new[] { part.gameObject.AddComponent<MeshRenderer>() };
                    Connectors(part);
                }
            }
            return organizer;
        }

        static void Connectors(DynamicCharacterPart part)
        {
            // Each case adds the connectors for one part type, in the part's local space; a
            // BodyParts value with no case gets no connectors and no extra components.
            switch (part.PartType)
            {
                case BodyParts.Body:
                    // The body has four connectors: head above, the two arms at x = 0.5 and -0.5,
                    // and the legs below.
                    Dot(part, "Head", 0, 1, 0);
                    Dot(part, "ArmRight", 0.5f, 0.7f, 0);
                    Dot(part, "ArmLeft", -0.5f, 0.7f, 0);
                    Dot(part, "Legs", 0, -0.5f, 0);
                    break;
                case BodyParts.Head:
                    Dot(part, "Body", 0, -0.4f, 0);
                    Dot(part, "Eyes", 0, 0.1f, 0.4f);
                    Dot(part, "Mouth", 0, -0.2f, 0.4f);
                    break;
                case BodyParts.ArmRight:
                    // The arm connectors mirror each other: x = -0.1 for the right arm and 0.1 for
                    // the left, both at y = 0.3.
                    Dot(part, "Body", -0.1f, 0.3f, 0);
                    break;
                case BodyParts.ArmLeft:
                    Dot(part, "Body", 0.1f, 0.3f, 0);
                    break;
                case BodyParts.Legs:
                    Dot(part, "Body", 0, 0.5f, 0);
                    // The legs' second connector is named bottom, which is not one of the part
                    // types handled in this switch.
                    Dot(part, "bottom", 0, -0.8f, 0);
                    break;
                case BodyParts.Eyes:
                    Dot(part, "Head", 0, 0, 0);
                    // Eyes and mouth each get an EmotionResponder; the eyes add two brows and the
                    // mouth a shape transform for MouthManager.
                    part.gameObject.AddComponent<EmotionResponder>();
                    var brows = part.gameObject.AddComponent<EyeBrowManager>();
                    brows.Left = Brow("BrowLeft", part.transform, true);
                    brows.Right = Brow("BrowRight", part.transform, false);
                    break;
                case BodyParts.Mouth:
                    Dot(part, "Head", 0, 0, 0);
                    part.gameObject.AddComponent<EmotionResponder>();
                    part.gameObject.AddComponent<MouthManager>().MouthTransform = Build.Obj("MouthShape", part.transform).transform;
                    break;
            }
        }

        static void Dot(DynamicCharacterPart part, string name, float x, float y, float z)
        {
            // Connector names are "dot_" plus the joined part, so Dot(part, "Head", 0, 1, 0) makes
            // dot_Head at local (0, 1, 0).
            Build.Obj("dot_" + name, part.transform).transform.localPosition = new Vector3(x, y, z);
        }

        static DynamicCharacterEyeBrow Brow(string name, Transform parent, bool isLeft)
        {
            var brow = Build.Add<DynamicCharacterEyeBrow>(name, parent);
            // IsLeft gives the brow its side; Inside and Outside are child transforms of the brow.
            brow.IsLeft = isLeft;
            brow.Inside = Build.Obj("Inside", brow.transform).transform;
            brow.Outside = Build.Obj("Outside", brow.transform).transform;
            return brow;
        }

        /// <summary>
        /// Custom actions by name, the shoot targets (ids as ShootTargetSelector lists them) and the
        /// inventory items (ids as InventoryItemSelector lists them).
        /// </summary>
        public static void Registries()
        {
            // A single scene object holds all three registry components.
            var registries = Build.Obj("Registries");

            var build = Build.Prefab<CustomActionBuildStuff>("BuildStuff");
            // The supplies target is a trigger of size 1.5 and the build site one of size 4; the
            // stages are three children, Stage1 to Stage3, under Stages.
            build.TargetPrefab = Trigger<BuildStuffTarget>("Supplies", 1.5f).transform;
            build.BuildSitePrefab = Trigger<BuildSiteTarget>("BuildSite", 4).transform;
            build.StatesContainer = Build.Obj("Stages", build.transform).transform;
            for (int i = 1; i <= 3; i++)
                Build.Add<BuildSiteState>("Stage" + i, build.StatesContainer);
            var sparkles = Build.Prefab<CustomActionSparkles>("Sparkles");
            sparkles.visual = EngineHost.CreatePrefab("Sparkle").transform;
            var actions = registries.AddComponent<CustomActionRegistration>();
            // Looked up by name; GetStuff and ShootStuff are separate prefabs that both carry
            // CustomActionGetStuff.
            actions.Prefabs = new[]
            {
                Action("BuildStuff", build.transform),
                Action("GetStuff", Build.Prefab<CustomActionGetStuff>("GetStuff").transform),
                Action("ShootStuff", Build.Prefab<CustomActionGetStuff>("ShootStuff").transform),
                Action("Sparkles", sparkles.transform)
            };

            // Drone and turret are ChangingTargets with two child states each: Flying and Down,
            // Armed and Broken.
            var drone = Trigger<ChangingTarget>("Drone", 2);
            drone.InitialState = Build.Obj("Flying", drone.transform).transform;
            drone.ChangedState = Build.Obj("Down", drone.transform).transform;
            var turret = Trigger<ChangingTarget>("Gun Turret", 2);
            turret.InitialState = Build.Obj("Armed", turret.transform).transform;
            turret.ChangedState = Build.Obj("Broken", turret.transform).transform;
            // The barrel is a CustomActionGatherStuffTarget with no state children, unlike the two
            // ChangingTargets.
            registries.AddComponent<ShootTargetRegistry>().TargetRegistrations = new[]
            {
                Target(1, "Chemical Barrel", Trigger<CustomActionGatherStuffTarget>("Chemical Barrel", 2).transform),
                Target(2, "Drone", drone.transform),
                Target(3, "Gun Turret", turret.transform)
            };

            var items = registries.AddComponent<InventoryItemRegistry>();
            // Sized to InventoryNames, so each listed name gets one entry, with ids starting at 1:
            // the name at index 0 gets ID 1. An empty name list gives an empty registry.
            items.Items = new InventoryItemRegistry.InventoryRegistration[InventoryItemSelector.InventoryNames.Length];
            for (int i = 0; i < items.Items.Length; i++)
            {
                var name = InventoryItemSelector.InventoryNames[i];
                // Each item prefab is a trigger of size 1.5 named after the item, and ItemName
                // repeats that name.
                var item = Trigger<InventoryItemInfo>(name, 1.5f);
                item.ItemName = name;
                items.Items[i] = new InventoryItemRegistry.InventoryRegistration { Name = name, ID = i + 1, Object = item.transform };
            }
        }

        /// <summary>A prefab whose box collider of the given size is a trigger.</summary>
        static T Trigger<T>(string name, float size) where T : Component
        {
            var t = Build.Prefab<T>(name);
            // The collider sits on the prefab's own object, so the scale set next resizes it along
            // with the object.
            t.gameObject.AddComponent<Collider>().isTrigger = true;
            // Uniform scale from size, so 4 gives (4, 4, 4).
            t.transform.localScale = Vector3.one * size;
            return t;
        }

        static CustomActionRegistration.PrefabEntry Action(string name, Transform prefab)
        {
            return new CustomActionRegistration.PrefabEntry { Name = name, Prefab = prefab };
        }

        static ShootTargetRegistry.ShootTargetInfo Target(int id, string name, Transform prefab)
        {
            return new ShootTargetRegistry.ShootTargetInfo { TargetId = id, Name = name, TargetPrefab = prefab };
        }

        /// <summary>The room the character builder shows its figure in, away from the world.</summary>
        public static CharacterBuilderRoom BuilderRoom()
        {
            var room = Build.At<CharacterBuilderRoom>("BuilderRoom", null, new Vector3(300, 0, 0));
            room.CharacterSpawnPoint = Build.Obj("Spawn", room.transform).transform;
            // Both camera vectors are computed from the room's position plus fixed offsets.
            room.CharacterCamera = Build.Camera("BuilderCamera", room.transform, room.transform.position + new Vector3(0, 1, -4), room.transform.position + Vector3.up);
            // Starts hidden; the builder page keeps it as BuildRoomCamera.
            room.CharacterCamera.gameObject.SetActive(false);
            return room;
        }

        /// <summary>The story displays, always present: failed logins show their message in the app too.</summary>
        public static StoryDisplayController Displays()
        {
            // Each widget below is created inactive except the pick-up prompt.
            var displays = Build.Add<StoryDisplayController>("Displays");
            var t = displays.transform;
            displays.Dialog = Talk("Dialog", t);
            displays.Narration = Talk("Narration", t);

            displays.ChoiceMenu = Build.Ui("ChoiceMenu", t).gameObject.AddComponent<ChoiceMenu>();
            displays.ChoiceMenu.QuestionDisplay = Build.Label("Question", displays.ChoiceMenu.transform);
            displays.ChoiceMenu.BindingList = Build.List("Options", displays.ChoiceMenu.transform);
            displays.ChoiceMenu.gameObject.SetActive(false);

            var end = Build.Ui("EndDisplay", t).gameObject.AddComponent<EndDisplay>();
            end.MainText = Build.Label("EndText", end.transform);
            end.ValuesContainer = Build.Ui("Values", end.transform);
            // Experience and item texts each have their own container, and both sit under Values,
            // so hiding Values hides them together.
            end.ExperienceContainer = Build.Ui("Experience", end.ValuesContainer);
            end.ExperienceText = Build.Label("ExperienceText", end.ExperienceContainer);
            end.InventoryContainer = Build.Ui("Items", end.ValuesContainer);
            end.InventoryText = Build.Label("ItemsText", end.InventoryContainer);
            end.gameObject.SetActive(false);
            displays.EndDisplay = end;

            // The message box is its own container, so ClearDisplays and a tap both hide it.
            var message = Build.Ui("Message", t).gameObject.AddComponent<ModalDisplay>();
            message.DisplayContainer = message.transform;
            message.TextItem = Build.Label("MessageText", message.transform);
            message.gameObject.SetActive(false);
            displays.ModalMessageDisplay = message;

            displays.WebLoadingDisplay = Indicator("WebLoading", t);
            displays.FileSavingDisplay = Indicator("FileSaving", t);
            displays.TimerDisplay = Countdown("Timer", t, CountdownDisplay.CountdownDisplayType.TimerDown);
            displays.CounterDisplay = Countdown("Counter", t, CountdownDisplay.CountdownDisplayType.CounterUp);

            var prompt = Build.Ui("PickUpPrompt", t).gameObject.AddComponent<ItemPickUpPrompt>();
            prompt.PromptContainer = Build.Ui("Prompt", prompt.transform);
            prompt.PromptContainer.sizeDelta = new Vector2(300, 80);
            prompt.ItemText = Build.Label("PromptText", prompt.PromptContainer);
            displays.PickUpPrompt = prompt;

            var inventory = Build.Ui("InventoryMenu", t).gameObject.AddComponent<InventoryMenuController>();
            // The inventory cell prefab is a CreatePrefab object given a RectTransform, an Image,
            // a Text label and InventoryGridUiItem; GridItemPrefab points at that last component.
            var cell = EngineHost.CreatePrefab("InventoryCell").AddComponent<RectTransform>();
            cell.gameObject.AddComponent<Image>();
            Build.Label("Text", cell);
            inventory.GridItemPrefab = cell.gameObject.AddComponent<InventoryGridUiItem>();
            // The close button only deactivates the menu object.
            Build.Button("InventoryClose", inventory.transform, "close", false).onClick.AddListener(() => inventory.gameObject.SetActive(false));
            inventory.gameObject.SetActive(false);
            displays.InventoryMenu = inventory;
            return displays;
        }

        /// <summary>A talk box inside the panel that shows and hides it.</summary>
        static TalkItem Talk(string name, Transform parent)
        {
            // Only the panel is deactivated, so the talk item itself stays active and shows
            // whenever its panel does.
            var panel = Build.Ui(name + "Panel", parent);
            var talk = Build.Ui(name, panel).gameObject.AddComponent<TalkItem>();
            talk.ImageCharacter = Build.Ui("Portrait", talk.transform).gameObject.AddComponent<Image>();
            talk.TextCharacter = Build.Label("Speaker", talk.transform);
            talk.TextText = Build.Label("Line", talk.transform);
            panel.gameObject.SetActive(false);
            return talk;
        }

        static ReferneceActivator Indicator(string name, Transform parent)
        {
            var indicator = Build.Ui(name, parent).gameObject.AddComponent<ReferneceActivator>();
            // The label follows the name: "WebLoading" gets loading..., any other name gets
            // saving...
            Build.Label(name + "Text", indicator.transform, name == "WebLoading" ? "loading..." : "saving...");
            indicator.gameObject.SetActive(false);
            return indicator;
        }

        static CountdownDisplay Countdown(string name, Transform parent, CountdownDisplay.CountdownDisplayType type)
        {
            var display = Build.Ui(name, parent).gameObject.AddComponent<CountdownDisplay>();
            display.Type = type;
            display.TextItem = Build.Label(name + "Text", display.transform);
            display.gameObject.SetActive(false);
            return display;
        }

        /// <summary>
        /// The game world (MobileUIManager.GameSceneParent, shown in play mode and under the maps):
        /// ground, hero, talk camera, level and the in-game controls.
        /// </summary>
        public static Transform World(StoryDisplayController displays, UIScreenManager manager)
        {
            var world = Build.Obj("World").transform;
            // Its top is the map plane y = 0 that map taps hit.
            var ground = Build.At<Collider>("Ground", world, new Vector3(0, -0.5f, 0));
            ground.transform.localScale = new Vector3(400, 1, 400);

            var hero = Build.At<Hero>("Hero", world, new Vector3(0, 1, 0));
            hero.gameObject.tag = "Player";
            hero.gameObject.AddComponent<Collider>();
            hero.gameObject.AddComponent<LockMouse>();
            // Tagged MainCamera like the UICamera in AppProgram; it is part of the inactive world,
            // so it is off until the world shows.
            Build.Camera("PlayerCamera", hero.transform, new Vector3(0, 3, -6), new Vector3(0, 1, 4), "MainCamera");
            hero.HelperArrow = Build.At<PlayerDestinationHelper>("HelperArrow", hero.transform, new Vector3(0, 3, 0));
            // The helper arrow is a child of the hero, 3 units above it, and starts hidden.
            hero.HelperArrow.gameObject.SetActive(false);

            // The talk camera that TextDisplayStoryPart frames speakers with.
            talkCamera = Build.Camera("TalkCamera", world, Vector3.zero, Vector3.forward);
            talkCamera.gameObject.SetActive(false);
            Build.Add<LevelContext>("Level", world);

            // The pad is shared: the displays and WorldRunningScript get the same
            // MobileController.
            var pad = Build.Ui("Pad", world).gameObject.AddComponent<MobileController>();
            pad.gameObject.AddComponent<Image>();
            displays.MobileController = pad;
            Build.Add<WorldRunningScript>("WorldRunning", world).MobileControls = pad;
            // Each press binds the inventory again before showing it.
            Build.Button("inventory", world, "inventory", false).onClick.AddListener(() =>
            {
                displays.InventoryMenu.BindInventory();
                displays.ShowInventory();
            });
            // "GameMenu" is the name AppScreens.Modals registers the in-game menu under.
            Build.Button("gamemenu", world, "stories", false).onClick.AddListener(() => manager.OpenModalOverGame("GameMenu"));
            // The world is built inactive; nothing in this method activates it.
            world.gameObject.SetActive(false);
            return world;
        }

        /// <summary>StoryContext's loader prefab with one prefab per part type (after World).</summary>
        public static StoryLoader StoryLoaderPrefab()
        {
            var loader = Build.Prefab<StoryLoader>("StoryLoader");
            loader.PrefabTalk = TextPart("TalkPart", false);
            loader.PrefabNarrative = TextPart("NarrationPart", true);
            // Meet and GoTo parts are triggers of size 4; the other parts get no trigger here.
            loader.PrefabMeet = Trigger<StoryMeeting>("MeetPart", 4).transform;
            loader.PrefabGoTo = Trigger<StoryGoTo>("GoToPart", 4).transform;
            loader.PrefabFind = Build.Prefab<StoryFindObject>("FindPart").transform;
            loader.PrefabChoice = Build.Prefab<PlayerChoiceStoryPart>("ChoicePart").transform;
            loader.PrefabEnd = Build.Prefab<StoryEnd>("EndPart").transform;
            loader.PrefabCustom = Build.Prefab<StoryCustomAction>("CustomPart").transform;
            return loader;
        }

        static Transform TextPart(string name, bool narration)
        {
            // Talk and narration parts use one prefab type and differ only in IsNarration; both
            // use the same talkCamera.
            var part = Build.Prefab<TextDisplayStoryPart>(name);
            part.IsNarration = narration;
            // talkCamera is null if World has not run yet.
            part.TalkCam = talkCamera;
            return part.transform;
        }
    }
}
