// Stand-in for the Unity engine: time, input, screen, application and the debug log, fed by EngineHost.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        private static float scale = 1f;

        /// <summary>The frame's time times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>Unscaled seconds the host has run.</summary>
        public static float realtimeSinceStartup { get; internal set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0f, value); }
        }
    }

    public static class Input
    {
        internal static Vector2 pointer;
        internal static bool held;
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();

        /// <summary>True during the one frame after the host pressed the key.</summary>
        public static bool GetKeyDown(KeyCode key) { return frameKeys.Contains(key); }

        public static bool GetMouseButton(int button) { return button == 0 && held; }

        public static Vector3 mousePosition { get { return pointer; } }

        /// <summary>One touch while the pointer is held.</summary>
        public static int touchCount { get { return held ? 1 : 0; } }

        // Called at the start of each frame.
        internal static void BeginFrame()
        {
            frameKeys.Clear();
            frameKeys.UnionWith(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void Reset()
        {
            pointer = Vector2.zero;
            held = false;
            pendingKeys.Clear();
            frameKeys.Clear();
        }
    }

    public static class Screen
    {
        internal static int width { get; } = 1080;
        public static int height { get; } = 1920;
        public static bool lockCursor { get; set; }
    }

    public static class Application
    {
        /// <summary>True: the host runs the scripts from source, as the editor's play mode does.</summary>
        public static bool isEditor { get { return true; } }

        /// <summary>The folder named by GAME_DATA_PATH, by default "gamedata" in the current directory; made if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                path = Path.GetFullPath(string.IsNullOrEmpty(path) ? "gamedata" : path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Loads the scene at the end of the frame.</summary>
        public static void LoadLevel(int index) { EngineHost.RequestLoad(index, null); }
        public static void LoadLevel(string name) { EngineHost.RequestLoad(-1, name); }

        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit() { EngineHost.RequestQuit(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }

        internal static void Write(string line)
        {
            if (EngineHost.PrintLog)
            {
                Console.WriteLine(line);
            }
            EngineHost.RaiseLogged(line);
        }
    }

    public enum KeyCode
    {
        None,
        Backspace,
        Tab,
        Return,
        Escape,
        Space,
        Delete,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift,
        RightShift,
        LeftControl,
        RightControl,
        Mouse0,
        Mouse1
    }
}
