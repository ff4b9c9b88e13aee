using Selnetor;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The story-builder app: scene 0 the intro slides, scene 1 the app with its world, built as the
    /// editor's scenes hold them.
    /// </summary>
    public static class AppProgram
    {
        public static void Register()
        {
            EngineHost.RegisterScene(0, "Intro", BuildIntro);
            EngineHost.RegisterScene(1, "App", BuildApp);
        }

        static void BuildIntro()
        {
            var intro = Build.Add<SelnetorIntroScreen>("Intro");
            intro.Slides = new[]
            {
                Build.Label("Slide1", intro.transform, "Selnetor presents"),
                Build.Label("Slide2", intro.transform, "Story Builder"),
                Build.Label("Slide3", intro.transform, "write stories, then play them")
            };
        }

        /// <summary>
        /// Roots in the order their Start must run: the part organizer and the UI before the script
        /// that loads the data and opens the first screen.
        /// </summary>
        static void BuildApp()
        {
            var organizer = AppWorld.CharacterParts();

            var ui = Build.Add<MobileUIManager>("UI");
            var manager = ui.gameObject.AddComponent<UIScreenManager>();
            var background = Build.Ui("Background", ui.transform);
            background.gameObject.AddComponent<Image>();
            // The app pages' camera; it hides with the background when the world shows.
            Build.Camera("UICamera", background, new Vector3(0, 10, -20), Vector3.zero, "MainCamera");
            ui.ApplicationBackground = background;

            var context = Build.Add<StoryContext>("StoryContext");
            context.SceneMapTopLeft = new Vector3(-100, 0, 100);
            context.SceneMapBottomRight = new Vector3(100, 0, -100);

            AppWorld.Registries();
            var room = AppWorld.BuilderRoom();
            var displays = AppWorld.Displays();
            var world = AppWorld.World(displays, manager);
            ui.GameSceneParent = world;
            context.StoryLoaderPrefab = AppWorld.StoryLoaderPrefab();

            AppScreens.Create(manager, background, room, displays);

            Build.Add<SceneLoadedPostScript>("SceneLoaded");
            Build.Add<UiAppStartUp>("StartUp").InitialScreen = "Start";
        }
    }
}
