// Stand-in for the engine's platform services: time, screen, application, input, cursor,
// quality settings and the social platform. The host program sets what a device would report.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float seconds)
        {
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = 0f;
            timeScale = 1f;
        }
    }

    [Serializable]
    public struct Resolution
    {
        public int width;
        public int height;
    }

    /// <summary>A desktop display with a fixed list of modes.</summary>
    public static class Screen
    {
        static readonly Resolution[] modes =
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1600, height = 900 },
            new Resolution { width = 1920, height = 1080 },
            new Resolution { width = 2560, height = 1440 },
        };

        public static Resolution currentResolution { get; private set; } = modes[2];
        public static bool fullScreen { get; set; } = true;
        public static float dpi { get; set; } = 96f;
        public static int width { get { return currentResolution.width; } }
        public static int height { get { return currentResolution.height; } }
        public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }

        /// <summary>
        /// The new size applies immediately, while the engine applies it at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = new Resolution { width = width, height = height };
            fullScreen = fullscreen;
        }
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GameStandIn");

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Where the game keeps its files; the host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            // This property has a setter so the host can move the folder, while the engine's
            // property is read-only.
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }

        public static string version { get; set; } = "1.0.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool isQuitting { get; private set; }
        public static readonly List<string> openedURLs = new List<string>();

        /// <summary>
        /// Records the address instead of opening it as the engine would.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); }

        /// <summary>
        /// Only sets a flag the host can read, while the engine ends the player.
        /// </summary>
        public static void Quit() { isQuitting = true; }

        internal static void Reset()
        {
            logMessageReceived = null;
            isQuitting = false;
            openedURLs.Clear();
            targetFrameRate = -1;
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class Input
    {
        static readonly HashSet<int> buttonsDown = new HashSet<int>();

        /// <summary>
        /// Settable so the host can place the pointer, while the engine's property is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetMouseButtonDown(int button) { return buttonsDown.Contains(button); }

        /// <summary>The host presses a mouse button for the next frame.</summary>
        public static void PressMouseButton(int button) { buttonsDown.Add(button); }

        internal static void EndFrame() { buttonsDown.Clear(); }

        internal static void Reset()
        {
            buttonsDown.Clear();
            mousePosition = Vector3.zero;
            Application.Reset();
        }
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public enum TransparencySortMode { Default, Orthographic }

    /// <summary>The platform's game service; nobody is signed in unless a test says so.</summary>
    public static class Social
    {
        public class LocalUser
        {
            public bool authenticated;
        }

        public static LocalUser localUser { get; } = new LocalUser();
        public static int achievementsShown { get; private set; }

        public static void ShowAchievementsUI() { achievementsShown++; }
    }
}

namespace UnityEngine.Rendering
{
    public enum OpaqueSortMode { Default, FrontToBack }
}
