// Stand-in for the Unity engine: the host side. Unity itself loads scenes, runs the player loop and
// feeds input; here the example and the tests do that through this one static class.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        private static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
        private static int currentIndex = -1;
        private static bool loadPending;
        private static int pendingIndex;
        private static string pendingName;
        private static bool quit;

        /// <summary>Registers a scene: index and name as in the build settings; build creates its objects.</summary>
        public static void RegisterScene(int index, string name, Action build)
        {
            scenes[index] = new KeyValuePair<string, Action>(name, build);
        }

        /// <summary>Destroys every scene object, then runs the scene's build. Application.LoadLevel and
        /// LoadScene requested by scripts take effect at the end of the current frame.</summary>
        public static void LoadScene(int index)
        {
            KeyValuePair<string, Action> scene;
            if (!scenes.TryGetValue(index, out scene))
            {
                throw new ArgumentException("No scene registered at index " + index);
            }
            foreach (GameObject go in World.roots.Where(r => !r.prefabRoot).ToList())
            {
                World.DestroyNow(go);
            }
            Physics.Reset();
            currentIndex = index;
            scene.Value();
        }

        public static void LoadScene(string name)
        {
            int index = IndexOf(name);
            if (index < 0)
            {
                throw new ArgumentException("No scene registered as " + name);
            }
            LoadScene(index);
        }

        private static int IndexOf(string name)
        {
            foreach (var scene in scenes)
            {
                if (scene.Value.Key == name)
                {
                    return scene.Key;
                }
            }
            return -1;
        }

        public static string CurrentSceneName { get { return scenes.ContainsKey(currentIndex) ? scenes[currentIndex].Key : null; } }

        internal static void RequestLoad(int index, string name)
        {
            loadPending = true;
            pendingIndex = index;
            pendingName = name;
        }

        internal static void RequestQuit() { quit = true; }

        /// <summary>A root object kept out of the scene (no Start/Update, not found by Find*); objects
        /// parented under it are prefab objects too. Instantiate makes scene copies.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var go = new GameObject(name);
            go.prefabRoot = true;
            return go;
        }

        /// <summary>Runs one frame of dt seconds (Start, Update, physics, end-of-frame destroys and loads).</summary>
        public static void Step(float dt = 1f / 30f)
        {
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.realtimeSinceStartup += dt;
            Input.BeginFrame();
            List<MonoBehaviour> behaviours = World.FindAll<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Messages.Call(b, "Start", null);
                }
            }
            foreach (string message in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour b in behaviours)
                {
                    if (b.started && Live(b))
                    {
                        Messages.Call(b, message, null);
                    }
                }
            }
            Physics.Step(Time.deltaTime);
            World.FlushDestroyed();
            if (loadPending)
            {
                loadPending = false;
                int index = pendingName == null ? pendingIndex : IndexOf(pendingName);
                if (scenes.ContainsKey(index))
                {
                    LoadScene(index);
                }
                else
                {
                    Debug.Write("Error: Scene " + (pendingName ?? pendingIndex.ToString()) + " couldn't be loaded: it is not in the host's scene list.");
                }
            }
        }

        private static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Step();
            }
        }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get { return quit; } }

        /// <summary>Taps a control: a Button's onClick when it is enabled, otherwise pointer down
        /// and up on the object's IPointer*Handler components. Runs no frame.</summary>
        public static void Tap(GameObject target)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return;
            }
            Vector2 pos = ScreenPosition(target);
            SetPointer(pos);
            Button button = target.GetComponent<Button>();
            if (button != null)
            {
                // A button takes the tap even when it is disabled.
                if (button.enabled)
                {
                    Messages.Guard(button.onClick.Invoke);
                }
                return;
            }
            GameObject handler = HandlerObject(target);
            var data = new PointerEventData { position = pos };
            Send<IPointerDownHandler>(handler, h => h.OnPointerDown(data));
            Send<IPointerUpHandler>(handler, h => h.OnPointerUp(data));
        }

        /// <summary>Pointer down on target, a drag of delta pixels over the next frames, then up.</summary>
        public static void Drag(GameObject target, Vector2 delta)
        {
            const int moves = 5;
            Vector2 start = ScreenPosition(target);
            GameObject handler = HandlerObject(target);
            var data = new PointerEventData { position = start };
            SetPointer(start);
            Input.held = true;
            Send<IPointerDownHandler>(handler, h => h.OnPointerDown(data));
            Step();
            for (int i = 1; i <= moves; i++)
            {
                Vector2 pos = start + delta * (i / (float)moves);
                data.position = pos;
                data.dragging = true;
                SetPointer(pos);
                Step();
            }
            Input.held = false;
            Send<IPointerUpHandler>(handler, h => h.OnPointerUp(data));
            Step();
        }

        // UI objects sit at their screen pixel; other objects are projected by the main camera.
        private static Vector2 ScreenPosition(GameObject target)
        {
            if (target.transform is RectTransform)
            {
                return (Vector2)target.transform.position;
            }
            Camera cam = Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(target.transform.position) : new Vector2(Screen.width / 2, Screen.height / 2);
        }

        // The target, or its nearest ancestor, that has pointer handlers.
        private static GameObject HandlerObject(GameObject target)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (t.gameObject.components.Any(c => c is IEventSystemHandler || c is Button))
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static void Send<T>(GameObject target, Action<T> call)
        {
            if (target == null || !target.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in target.components.ToList())
            {
                if (c is T handler && (!(c is Behaviour b) || b.enabled))
                {
                    Messages.Guard(() => call(handler));
                }
            }
        }

        /// <summary>Input.mousePosition and the first touch's position.</summary>
        public static void SetPointer(Vector2 screenPosition) { Input.pointer = screenPosition; }

        /// <summary>Input.GetKeyDown(code) is true during the next frame only.</summary>
        public static void PressKey(KeyCode code) { Input.pendingKeys.Add(code); }

        /// <summary>Every object in the scene in hierarchy order (roots in creation order, then depth first).</summary>
        public static IEnumerable<GameObject> SceneObjects(bool includeInactive) { return World.SceneObjects(includeInactive).ToList(); }

        /// <summary>Every Debug.Log line goes here as well as to standard output.</summary>
        public static event Action<string> Logged;
        /// <summary>When false Debug.Log does not print to standard output (tests).</summary>
        public static bool PrintLog { get; set; } = true;

        internal static void RaiseLogged(string line)
        {
            Logged?.Invoke(line);
        }

        /// <summary>Removes every object and scene, resets time, input and Time.timeScale (for tests).</summary>
        public static void Reset()
        {
            World.Clear();
            Physics.Reset();
            Input.Reset();
            scenes.Clear();
            currentIndex = -1;
            loadPending = false;
            quit = false;
            Time.deltaTime = Time.unscaledDeltaTime = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1f;
        }
    }
}
