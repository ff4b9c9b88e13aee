/*
 * Builds the app's screen hierarchy under the screen manager. Create stores the manager and a
 * "Screens" root in static fields and makes the shared map prefabs. It then has each group method
 * add its pages, and last puts the header and the side menu next to the screens. Every screen here
 * is registered through Page, which reads manager and screens, so Create must set them first; Map
 * likewise reads the prefabs MapPrefabs made. The small helpers each add a fixed set of named
 * controls to a page and hand the page back, so calls can nest.
 */
using System;
using Selnetor;
using Selnetor.StoryBuilder.Views;
using UnityCore;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The app's screens, registered with the screen manager under the names the scripts open them
    /// by; each holds its page and the controls the page looks up by name. Modals come after the
    /// pages, so their controls lie on top.
    /// </summary>
    public static class AppScreens
    {
        /// <summary>
        /// Set by Create and read by every Page call; a Page call made before Create would throw a
        /// NullReferenceException on manager.Screens.
        /// </summary>
        static UIScreenManager manager;
        /// <summary>
        /// Parent of every page that Page builds, so it has to exist before the first Page call.
        /// </summary>
        static Transform screens;
        /// <summary>
        /// One map prefab and one marker prefab, made once by MapPrefabs and handed to every map,
        /// so all map pages point at the same two objects.
        /// </summary>
        static MapNavigator3DObject mapPrefab;
        static Transform markerPrefab;

        public static void Create(UIScreenManager uiManager, RectTransform background, CharacterBuilderRoom room, StoryDisplayController displays)
        {
            manager = uiManager;
            screens = Build.Ui("Screens", manager.transform);
            // Must come before PartPages, whose Map calls copy mapPrefab and markerPrefab; a map
            // built earlier would get null references.
            MapPrefabs();

            AppPages();
            StoryPages();
            PartPages();
            CharacterPages(background, room);
            // Modals come last and receive the displays object, which only the in-game menu uses.
            Modals(displays);

            // Header and menu are children of the manager itself, not of Screens, and are created
            // after it, so they sit outside the page hierarchy.
            var header = Build.Ui("Header", manager.transform).gameObject.AddComponent<MobileUIHeader>();
            header.BackButton = Build.Button("Back", header.transform, "back", false);
            header.Title = Build.Label("Title", header.transform);
            // The cast to RectTransform throws InvalidCastException if the button is not a UI
            // element.
            header.MenuButton = (RectTransform)Build.Button("Menu", header.transform, "menu", false).transform;
            manager.Header = header;
            manager.Menu = Menu();
        }

        static void AppPages()
        {
            // Top-level pages pass back = false, so their registration has SupportsBackButton
            // false; every other page keeps the default true.
            var start = Page<StartPage>("Start", "Story Builder", false);
            start.StartButton = Build.Button("Start", start.transform, "start writing", false);
            start.PlayButton = Build.Button("Play", start.transform, "play", false);
            // The login and register buttons below are stored in no field, so their names are the
            // only link to the code that uses them.
            start.gameObject.AddComponent<GatewayPage>();
            Build.Button("login", start.transform, "log in");
            Build.Button("register", start.transform, "register");

            // Form adds the inputs in the order given and then one button named and labelled with
            // its first argument; here that is username, password, then a login button.
            Form(Page<LogInForm>("Login", "log in"), "login", "username", "password");
            Form(Page<RegisterUserPage>("Register", "register"), "save", "username", "password");

            var account = Page<Account>("sbAccount", "account", false);
            Build.View("username", account.transform);
            Build.Button("follows", account.transform, "followed authors");
            Build.Button("password", account.transform, "change password");
            Build.Button("logout", account.transform, "log out");
            // The change-password form has one input, so it ends up with a password field and a
            // save button.
            Form(Page<ChangePasswordPage>("ChangePassword", "change password"), "save", "password");

            var followed = Page<FollowedAuthorsPage>("FollowedAuthors", "followed authors");
            followed.scrollList = Build.Scroll("Authors", followed.transform);
            Build.Button("add", followed.transform, "follow an author");
            Form(Page<FollowAuthorPage>("FollowAuthor", "follow an author"), "save", "username");
        }

        static void StoryPages()
        {
            var mine = Page<AllStories>("sbStories", "my stories", false);
            mine.scrollList = Build.Scroll("StoryList", mine.transform);
            mine.EmptyDataLine = Empty(mine.transform, "no stories yet");
            Build.Button("add", mine.transform, "new story");

            var stories = Page<PlayerStoriesPage>("Stories", "stories", false);
            // One row template lives under the Stories page and is handed to both list pages, so
            // AuthorStories uses the same object and any change to it shows in both lists.
            var story = Build.Template<PlayerStoriesItem>("Story", stories.transform);
            // FirstText runs before the Author label exists, so that label can't be the Text it
            // returns.
            story.Title = FirstText(story);
            story.Authors = Build.Label("Author", story.transform);
            story.Lock = Build.Ui("Lock", story.transform).gameObject.AddComponent<Image>();
            stories.ItemTemplate = story;
            var authorStories = Page<PlayerStoriesPage>("AuthorStories", "author's stories");
            // Same page type as Stories; only this flag tells the second instance to act as the
            // author list.
            authorStories.IsAuthorStoryList = true;
            authorStories.ItemTemplate = story;

            var wizard = Form(Page<StoryWizardStartPage>("wizard1", "new story"), "next", "title", "description");
            Build.Button("isPublic", wizard.transform, "public");
            wizard.PrivacyIcon = Build.Ui("PrivacyIcon", wizard.transform).gameObject.AddComponent<Image>();
            wizard.PrivacyText = Build.Label("Privacy", wizard.transform);

            var detail = Page<StoryDetailsPage>("StoryDetail", "story");
            detail.TitleText = Build.Label("StoryTitle", detail.transform);
            detail.ChildStoryContainer = Build.Ui("ChildStory", detail.transform);
            // The main-story button is a child of ChildStoryContainer, so it shows and hides with
            // that container.
            Build.Button("mainstory", detail.ChildStoryContainer, "main story");
            Build.Button("Settings", detail.transform, "settings");
            Build.Button("PlayButton", detail.transform, "play");
            Build.Button("add", detail.transform, "add part");
            detail.ItemTemplate = Build.Template<StoryPartItem>("Part", detail.transform);

            var settings = Form(Page<StorySettingsPage>("StorySettings", "settings"), "save", "title", "description");
            Build.Button("import", settings.transform, "import text");
            settings.PrivacyIcon = Build.Ui("PrivacyIcon", settings.transform).gameObject.AddComponent<Image>();
            settings.PrivacyText = Build.Label("Privacy", settings.transform);
            Form(Page<RawImportPage>("RawImport", "import"), "save", "text");
        }

        static void PartPages()
        {
            var talk = Page<TalkPage>("pTalk", "dialogue");
            var line = Build.Template<TalkPageDisplayItem>("Line", talk.transform);
            line.Character = FirstText(line);
            line.Emotion = Build.Label("Emotion", line.transform);
            line.Talk = Build.Label("Talk", line.transform);
            // The out arguments write the four menu controls straight into the row's own fields.
            LineMenu(line, out line.MenuButton, out line.Menu, out line.MenuBackButton, out line.DeleteButton);
            talk.ItemTemplate = line;
            talk.EmptyDataLine = Empty(talk.transform, "no lines yet");
            Build.Button("add", talk.transform, "add line");

            var narration = Page<NarrationPage>("pNarration", "narration");
            var said = Build.Template<NarrationPageDisplayItem>("Line", narration.transform);
            said.Talk = FirstText(said);
            LineMenu(said, out said.MenuButton, out said.Menu, out said.MenuBackButton, out said.DeleteButton);
            narration.ItemTemplate = said;
            narration.EmptyDataLine = Empty(narration.transform, "no lines yet");
            Build.Button("add", narration.transform, "add line");

            var talkEdit = Form(Page<TalkEditPage>("TalkEdit", "line"), "save", "talk");
            Build.Button("character", talkEdit.transform, "select character");
            Build.Button("emotion", talkEdit.transform, "emotion");
            Form(LeftEnabled(Page<NarrationEditPage>("NarrationEdit", "line")), "save", "talk");

            var meet = Page<MeetPage>("pMeet", "meeting");
            // Meeting and go-to maps take a single pick; find, shoot and custom locations use
            // Multiple.
            meet.Map = Map(meet.transform, MapNavigator.MapSelectionType.Single);
            Build.Button("characters", meet.transform, "select characters");
            Build.Button("save", meet.transform, "save");
            var goTo = Page<GoToPage>("pGoTo", "go to");
            goTo.Map = Map(goTo.transform, MapNavigator.MapSelectionType.Single);
            Build.Button("save", goTo.transform, "save");
            var find = Page<FindItemsPage>("pFind", "find items");
            find.Map = Map(find.transform, MapNavigator.MapSelectionType.Multiple);
            Build.Button("item", find.transform, "select item");
            Build.Button("save", find.transform, "save");
            var shoot = Page<ShootItemsPage>("Shoot", "shoot targets");
            shoot.Map = Map(shoot.transform, MapNavigator.MapSelectionType.Multiple);
            Build.Button("item", shoot.transform, "select target");
            Build.Button("save", shoot.transform, "save");

            var choice = Form(Page<ChoicePage>("pChoice", "choice"), "save", "question");
            var option = Build.Template<ChoiceOptionItem>("Option", choice.transform);
            option.OptionText = FirstText(option);
            option.TypeText = Build.Label("OptionType", option.transform);
            option.DeleteButton = Build.Button("DeleteOption", option.transform, "delete", false);
            option.BranchButton = Build.Button("Branch", option.transform, "open branch", false);
            choice.ItemTemplate = option;
            choice.EmptyDataLine = Empty(choice.transform, "no options yet");
            Build.Button("add", choice.transform, "add option");
            var choiceEdit = Form(Page<ChoiceItemEdit>("ChoiceEdit", "option"), "save", "option");
            // BranchButtonText is the label inside the continue button, taken right after that
            // button is made.
            choiceEdit.BranchButtonText = FirstText(Build.Button("continue", choiceEdit.transform, "the current story continues"));
            choiceEdit.BranchButtonContinueImage = Build.Ui("ContinueIcon", choiceEdit.transform).gameObject.AddComponent<Image>();
            choiceEdit.BranchButtonNewStoryImage = Build.Ui("BranchIcon", choiceEdit.transform).gameObject.AddComponent<Image>();

            Form(Page<EndPage>("pEnd", "end"), "save", "display", "xp");

            var custom = Form(Page<CustomStoryPartPage>("pCustom", "custom action"), "save", "name", "display");
            Build.Button("locations", custom.transform, "locations");
            Build.Button("properties", custom.transform, "properties");
            var locations = Page<CustomLocationsPage>("CustomLocations", "locations");
            locations.Map = Map(locations.transform, MapNavigator.MapSelectionType.Multiple);
            Build.Button("save", locations.transform, "save");
            var properties = Page<CustomPropertyPage>("CustomProperty", "properties");
            var property = Build.Template<CustomPropertyPageDisplayItem>("Property", properties.transform);
            property.KeyText = FirstText(property);
            property.ValueText = Build.Label("Value", property.transform);
            properties.ItemTemplate = property;
            Build.Button("add", properties.transform, "add property");
            Form(Page<CustomPropertyEditPage>("CustomPropertyEdit", "property"), "save", "key", "value");
        }

        static void CharacterPages(RectTransform background, CharacterBuilderRoom room)
        {
            var all = Page<AllCharacters>("sbCharacters", "my characters", false);
            // A character list built into the page rather than registered as a screen; with Single
            // mode its ok button is hidden.
            all.CharacterList = CharacterSelect(Build.Add<CharacterMultiselect>("CharacterList", all.transform), CharacterMultiselect.SelectMode.Single);
            Build.Button("NewCharacter", all.transform, "new character");

            var builder = Page<CharacterBuilderPage>("CharacterBuilder", "character");
            var t = builder.transform;
            // Room, room camera and app background are made outside this class and passed in, so
            // the builder page and the room share the same objects.
            builder.CharacterBuilderRoom = room;
            builder.BuildRoomCamera = room.CharacterCamera;
            builder.GlobalAppPageBackground = background;
            builder.SaveButton = Build.Button("save", t, "save", false);
            // The button gets blank text; its own Text, found by FirstText, becomes NameText.
            builder.CharacterNameButton = Build.Button("rename", t, "", false);
            builder.NameText = FirstText(builder.CharacterNameButton);
            builder.PartUpButton = Build.Button("partup", t, "up", false);
            builder.PartDownButton = Build.Button("partdown", t, "down", false);
            builder.PartLeftButton = Build.Button("partprev", t, "<", false);
            builder.PartRightButton = Build.Button("partnext", t, ">", false);
            builder.PartNameText = Build.Label("PartName", t);
            builder.ColorButton = Build.Button("Color", t, "colour", false);
            builder.ZoomIn = Build.Ui("ZoomIn", t).gameObject.AddComponent<ZoomButton>();
            builder.ZoomOut = Build.Ui("ZoomOut", t).gameObject.AddComponent<ZoomButton>();
            builder.zoomMinY = -6;
            builder.zoomMaxY = -2;
            Build.Ui("Surface", t).gameObject.AddComponent<CharacterBuilderSurface>().BuilderRoom = room;
            builder.PartChooserParent = Build.Ui("Parts", t);
            var bars = Build.Ui("Bars", t);
            // Each BodyParts value gets one selector under Parts and one bar under Bars, with
            // names prefixed by the value: Head gives HeadSelector, HeadPrev, HeadNext, HeadBar,
            // HeadBarColor, HeadBarPrev and HeadBarNext, so names stay distinct across parts.
            foreach (BodyParts type in Enum.GetValues(typeof(BodyParts)))
            {
                var selector = Build.Add<CharacterPagePartSelector>(type + "Selector", builder.PartChooserParent);
                selector.PartType = type;
                selector.LeftButton = Build.Button(type + "Prev", selector.transform, "<", false);
                selector.RightButton = Build.Button(type + "Next", selector.transform, ">", false);
                selector.DisplayText = Build.Label(type.ToString(), selector.transform);
                // Adding a Button to the label makes the part name itself clickable.
                selector.DisplayText.gameObject.AddComponent<Button>();

                var bar = Build.Add<BarCharacterCustom>(type + "Bar", bars);
                bar.Type = type;
                bar.ColorButton = Build.Button(type + "BarColor", bar.transform, "", false);
                // Only the previous button sets Type; the next button keeps whatever default
                // ButtonCharacterCustom has.
                Build.Button(type + "BarPrev", bar.transform, "<", false).gameObject.AddComponent<ButtonCharacterCustom>().Type = ButtonCharacterCustom.buttontype.previous;
                Build.Button(type + "BarNext", bar.transform, ">", false).gameObject.AddComponent<ButtonCharacterCustom>();
            }

            Form(Page<CharacterInfoPage>("CharacterInfo", "name"), "done", "name");
        }

        static void Modals(StoryDisplayController displays)
        {
            // Each modal is a registered screen with an empty title, no back button, and a Close
            // button tied to its name.
            var parts = Modal<StoryPartSelector>("PartSelector");
            parts.scrollList = Build.Scroll("PartTypes", parts.transform);
            CharacterSelect(Modal<CharacterMultiselect>("CharacterList"), CharacterMultiselect.SelectMode.Multiple);
            CharacterSelect(Modal<CharacterMultiselect>("CharacterSingle"), CharacterMultiselect.SelectMode.Single);
            var emotions = Modal<TalkEmotionSelector>("EmotionList");
            emotions.scrollList = Build.Scroll("Emotions", emotions.transform);
            var items = Modal<InventoryItemSelector>("InventoryList");
            items.scrollList = Build.Scroll("Items", items.transform);
            var targets = Modal<ShootTargetSelector>("ShootTargets");
            targets.scrollList = Build.Scroll("Targets", targets.transform);

            var picker = Modal<ColorPickerPage>("ColorPicker");
            picker.Picker = Build.Add<HSVPicker>("Picker", picker.transform);
            Build.Button("Go", picker.transform, "ok");

            var chooser = LeftEnabled(Modal<CharacterChooserPage>("CharacterChooser"));
            // The light and the grid cell are prefabs, not children of the chooser page.
            chooser.CharacterLight = Build.Prefab<Light>("CharacterLight").transform;
            chooser.gridManager = Build.Ui("Grid", chooser.transform).gameObject.AddComponent<CharacterGridManager>();
            var cell = Build.Prefab<RectTransform>("GridCell").gameObject.AddComponent<CharacterGridItem>();
            cell.Title = Build.Label("Title", cell.transform);
            cell.SelectedOverlay = Build.Ui("Selected", cell.transform);
            // The overlay is hidden in the prefab itself.
            cell.SelectedOverlay.gameObject.SetActive(false);
            chooser.gridManager.GridItemPrefab = cell;
            Build.Button("Save", chooser.transform, "save");

            var restore = Modal<PlayerPositionRestore>("RestorePosition");
            restore.scrollList = Build.Scroll("Positions", restore.transform);

            // The in-game story list, over the world.
            var gameMenu = Modal<InGameMenuController>("GameMenu");
            // The game menu gets the same StoryDisplayController that AppWorld built and handed to
            // Create.
            gameMenu.StoryDisplay = displays;
            gameMenu.loginButtonText = Build.Label("LoginText", gameMenu.transform);
            Build.Scroll("StoryList", gameMenu.transform).gameObject.AddComponent<StoryChooserList>();
        }

        /// <summary>Slides in from the left, outside the screens; game options show in play mode.</summary>
        static AppMenu Menu()
        {
            var menu = Build.Ui("AppMenu", manager.transform).gameObject.AddComponent<AppMenu>();
            menu.Background = Build.Ui("MenuShade", menu.transform).gameObject.AddComponent<Image>();
            menu.MenuBacking = Build.Button("MenuBacking", menu.transform, "", false);
            menu.MenuScreen = Build.Ui("MenuPanel", menu.transform);
            menu.MenuScreen.sizeDelta = new Vector2(600, 1920);
            // Builder options and game options are two groups under one panel; this code leaves
            // choosing which one shows to AppMenu.
            menu.StoryBuilderOptions = Build.Ui("BuilderOptions", menu.MenuScreen);
            Build.Button("account", menu.StoryBuilderOptions, "account");
            Build.Button("stories", menu.StoryBuilderOptions, "stories");
            Build.Button("mystories", menu.StoryBuilderOptions, "my stories");
            Build.Button("mycharacters", menu.StoryBuilderOptions, "my characters");
            Build.Button("world", menu.StoryBuilderOptions, "play");
            Build.Button("help1", menu.StoryBuilderOptions, "help video");
            Build.Button("exit", menu.StoryBuilderOptions, "exit");
            menu.GameOptions = Build.Ui("GameOptions", menu.MenuScreen);
            Build.Button("game_stories", menu.GameOptions, "stories to play");
            Build.Button("help", menu.GameOptions, "restore position");
            // The menu is created inactive, so it stays hidden until other code activates it.
            menu.gameObject.SetActive(false);
            return menu;
        }

        /// <summary>A screen holding page T, registered under name.</summary>
        static T Page<T>(string name, string title, bool back = true) where T : Component
        {
            // Each page is built under Screens, then registered with its name, title and back
            // flag.
            var page = Build.Page<T>(name, screens);
            // The cast throws InvalidCastException if Build.Page gave the page a plain Transform.
            manager.Screens.Add(new ScreenRegistration
            {
                Name = name,
                Screen = (RectTransform)page.transform,
                DisplayTitle = title,
                SupportsBackButton = back
            });
            return page;
        }

        /// <summary>
        /// A screen left enabled in the scene, so its Start runs in the first frame, before the
        /// screen is first shown: NarrationEditPage resets its line there and CharacterChooserPage its
        /// start-up options.
        /// </summary>
        static T LeftEnabled<T>(T page) where T : Component
        {
            page.gameObject.SetActive(true);
            return page;
        }

        static T Modal<T>(string name) where T : Component
        {
            // Modals reuse Page for registration, passing an empty title and no back button.
            var modal = Page<T>(name, string.Empty, false);
            // The close button is given the same name the modal was registered under.
            Build.Button("Close", modal.transform, "close", false).gameObject.AddComponent<ModalCloseButton>().ModalName = name;
            return modal;
        }

        /// <summary>A form: its input fields, then its button.</summary>
        static T Form<T>(T page, string button, params string[] inputs) where T : Component
        {
            // With no inputs only the button is added.
            foreach (var input in inputs)
                Build.Input(input, page.transform);
            Build.Button(button, page.transform, button);
            return page;
        }

        static CharacterMultiselect CharacterSelect(CharacterMultiselect select, CharacterMultiselect.SelectMode mode)
        {
            select.Mode = mode;
            select.scrollList = Build.Scroll("Characters", select.transform);
            // A single pick needs no ok; the page still looks the button up.
            Build.Button("ok", select.transform, "ok").gameObject.SetActive(mode == CharacterMultiselect.SelectMode.Multiple);
            return select;
        }

        /// <summary>The swipe menu of a line row: a toggle, and the hidden panel with back and delete.</summary>
        static void LineMenu(Component row, out Button toggle, out RectTransform menu, out Button back, out Button delete)
        {
            // The panel and its back and delete buttons are built, then the panel is hidden; both
            // buttons are its children, so they hide with it.
            toggle = Build.Button("LineMenu", row.transform, "...", false);
            menu = Build.Ui("LineActions", row.transform);
            back = Build.Button("LineMenuBack", menu, "back", false);
            delete = Build.Button("Delete", menu, "delete", false);
            menu.gameObject.SetActive(false);
        }

        static RectTransform Empty(Transform page, string text)
        {
            // The cast needs the label to have a RectTransform.
            return (RectTransform)Build.Label("Empty", page, text).transform;
        }

        static Text FirstText(Component c)
        {
            // Searches the component's own object and its children, inactive ones included, in
            // hierarchy order, so the earliest-added Text is returned; with no Text at all the [0]
            // throws IndexOutOfRangeException.
            return c.GetComponentsInChildren<Text>(true)[0];
        }

        /// <summary>
        /// The map pages' shared prefabs: the 3D map (a camera looking down on the world from
        /// y = 100) and the marker put on each picked point.
        /// </summary>
        static void MapPrefabs()
        {
            mapPrefab = Build.Prefab<MapNavigator3DObject>("MapView");
            // The camera is a child, and a 90-degree turn about x points its forward axis straight
            // down, onto the ground below the map object.
            mapPrefab.transform.position = new Vector3(0, 100, 0);
            mapPrefab.MapCamera = Build.Add<Camera>("MapCamera", mapPrefab.transform);
            mapPrefab.MapCamera.transform.rotation = Quaternion.Euler(90, 0, 0);
            markerPrefab = EngineHost.CreatePrefab("Marker").transform;
        }

        static MapNavigator Map(Transform page, MapNavigator.MapSelectionType type)
        {
            // Each map is a UI element on its own page, but all of them get the shared map and
            // marker prefabs.
            var map = Build.Ui("Map", page).gameObject.AddComponent<MapNavigator>();
            map.SelectionType = type;
            map.MapObject = mapPrefab;
            map.MarkerObject = markerPrefab;
            // Four ScreenButtons move the view and two ZoomButtons zoom it; the clear button is
            // the only plain Button.
            map.TopButton = Build.Ui("MapUp", map.transform).gameObject.AddComponent<ScreenButton>();
            map.RightButton = Build.Ui("MapRight", map.transform).gameObject.AddComponent<ScreenButton>();
            map.BottomButton = Build.Ui("MapDown", map.transform).gameObject.AddComponent<ScreenButton>();
            map.LeftButton = Build.Ui("MapLeft", map.transform).gameObject.AddComponent<ScreenButton>();
            map.ZoomIn = Build.Ui("MapZoomIn", map.transform).gameObject.AddComponent<ZoomButton>();
            map.ZoomOut = Build.Ui("MapZoomOut", map.transform).gameObject.AddComponent<ZoomButton>();
            map.ClearButton = Build.Button("clear", map.transform, "clear", false);
            return map;
        }
    }
}
