// Stand-in for the Unity engine's platform services: Time (a fixed step a frame), Input (what
// the host queues for the next frame), Application, Debug (one line to stderr) and Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static float fTime, fRealtime, fTimeSinceLevelLoad;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get { return EngineLoop.fStep * timeScale; } }
        public static float unscaledDeltaTime { get { return EngineLoop.fStep; } }
        public static float time { get { return fTime; } }
        public static float realtimeSinceStartup { get { return fRealtime; } }
        public static float timeSinceLevelLoad { get { return fTimeSinceLevelLoad; } }

        internal static void Advance(float fStep)
        {
            fTime += fStep * timeScale;
            fTimeSinceLevelLoad += fStep * timeScale;
            fRealtime += fStep;
        }

        internal static void ResetClock()
        {
            fTime = fRealtime = fTimeSinceLevelLoad = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
    }

    public static class Input
    {
        static bool s_bTapQueued, s_bTap;
        static HashSet<KeyCode> s_setQueued = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_setKeys = new HashSet<KeyCode>();

        public static Vector3 mousePosition;
        /// <summary>
        /// Always 0 here, unlike Unity on a touch device, so code that checks touchCount before
        /// calling GetTouch never reaches GetTouch, which always throws.
        /// </summary>
        public static int touchCount { get { return 0; } }

        public static void QueueTap() { s_bTapQueued = true; }
        public static void QueueKey(KeyCode k) { s_setQueued.Add(k); }

        internal static void BeginFrame()
        {
            s_bTap = s_bTapQueued;
            s_bTapQueued = false;
            s_setKeys = s_setQueued;
            s_setQueued = new HashSet<KeyCode>();
        }

        internal static void Clear()
        {
            s_bTapQueued = s_bTap = false;
            s_setQueued.Clear();
            s_setKeys.Clear();
            mousePosition = Vector3.zero;
        }

        /// <summary>
        /// All three mouse queries return the same tap flag, so one queued tap reads as pressed,
        /// held and released in the same frame, unlike Unity, where the press and the release fall
        /// on separate frames.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_bTap; }
        public static bool GetMouseButton(int button) { return button == 0 && s_bTap; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_bTap; }
        /// <summary>
        /// GetKey gives the same answer as GetKeyDown, so a queued key counts as held for exactly
        /// one frame, unlike Unity, which reports a held key on every frame until it is released.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return s_setKeys.Contains(key); }
        public static bool GetKey(KeyCode key) { return s_setKeys.Contains(key); }

        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public static string persistentDataPath { get; set; } = ".";
        public static bool bQuit;
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string version = "1.0";
        public static string identifier = "com.example.game";
        public static int targetFrameRate = -1;

        public static void Quit() { bQuit = true; }
        /// <summary>
        /// Only logs the URL, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
    }

    public static class Debug
    {
        static void Line(string s) { Console.Error.WriteLine(s.Replace("\r", "").Replace('\n', ' ')); }

        public static void Log(object message) { Line("" + message); }
        public static void LogWarning(object message) { Line("Warning: " + message); }
        public static void LogError(object message) { Line("Error: " + message); }
        public static void LogException(Exception exception) { Line("Exception: " + exception); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }
}
