// Stand-in for the Unity engine: the host side. Unity itself loads scenes, runs the player loop and
// feeds input; here the example and the tests do that through this one static class.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>Registers a scene: index and name as in the build settings; build creates its objects.</summary>
        public static void RegisterScene(int index, string name, Action build) { throw new NotImplementedException(); }

        /// <summary>Destroys every scene object, then runs the scene's build. Application.LoadLevel and
        /// LoadScene requested by scripts take effect at the end of the current frame.</summary>
        public static void LoadScene(int index) { throw new NotImplementedException(); }
        public static void LoadScene(string name) { throw new NotImplementedException(); }
        public static int CurrentSceneIndex { get { throw new NotImplementedException(); } }
        public static string CurrentSceneName { get { throw new NotImplementedException(); } }

        /// <summary>A root object kept out of the scene (no Start/Update, not found by Find*); objects
        /// parented under it are prefab objects too. Instantiate makes scene copies.</summary>
        public static GameObject CreatePrefab(string name) { throw new NotImplementedException(); }

        /// <summary>Runs one frame of dt seconds (Start, Update, physics, end-of-frame destroys and loads).</summary>
        public static void Step(float dt = 1f / 30f) { throw new NotImplementedException(); }
        public static void RunFrames(int count) { throw new NotImplementedException(); }
        /// <summary>Runs frames of 1/30 s of unscaled time until seconds have passed.</summary>
        public static void Wait(float seconds) { throw new NotImplementedException(); }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get { throw new NotImplementedException(); } }

        /// <summary>Taps a control: a Button's onClick when it is interactable, otherwise pointer down,
        /// up and click on the object's IPointer*Handler components. Runs no frame.</summary>
        public static void Tap(GameObject target) { throw new NotImplementedException(); }
        /// <summary>Pointer down on target, a drag of delta pixels over the next frames, then up.</summary>
        public static void Drag(GameObject target, Vector2 delta) { throw new NotImplementedException(); }
        /// <summary>Input.mousePosition and the first touch's position.</summary>
        public static void SetPointer(Vector2 screenPosition) { throw new NotImplementedException(); }
        /// <summary>Input.GetKeyDown(code) is true during the next frame only.</summary>
        public static void PressKey(KeyCode code) { throw new NotImplementedException(); }

        /// <summary>Screen.width and Screen.height (default 1080 x 1920).</summary>
        public static void SetScreenSize(int width, int height) { throw new NotImplementedException(); }

        /// <summary>Every object in the scene in hierarchy order (roots in creation order, then depth first).</summary>
        public static IEnumerable<GameObject> SceneObjects(bool includeInactive) { throw new NotImplementedException(); }

        /// <summary>Every Debug.Log line goes here as well as to standard output.</summary>
        public static event Action<string> Logged;
        /// <summary>When false Debug.Log does not print to standard output (tests).</summary>
        public static bool PrintLog { get; set; }

        /// <summary>Removes every object and scene, resets time, input and Time.timeScale (for tests).</summary>
        public static void Reset() { throw new NotImplementedException(); }
    }
}
