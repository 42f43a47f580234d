// Stand-in for Unity's Application, Screen, SystemInfo, Time, Input and Debug. The device
// facts are set by the host or a test through StandIn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Escape = 27 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Application
    {
        /// <summary>
        /// Empty until the host or a test sets it; Unity supplies a per-platform folder.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = "";
        public static NetworkReachability internetReachability
        {
            // Never reports a carrier data network, which Unity can.
            get { return StandIn.Online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }
        // The genuine check is available on this device and the build is not genuine.
        public static bool genuineCheckAvailable { get { return true; } }
        public static bool genuine { get { return false; } }
        public static void OpenURL(string url) { StandIn.OpenedUrls.Add(url); }
        /// <summary>
        /// Only sets a flag; nothing stops until the host loop reads it.
        /// </summary>
        public static void Quit() { StandIn.QuitRequested = true; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight, autorotateToPortrait, autorotateToPortraitUpsideDown;
        public static ScreenOrientation orientation = ScreenOrientation.AutoRotation;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string, where Unity gives one per device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "standin-device-0001"; } }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Time and unscaledTime advance alike, as there is no timeScale here.
        /// </summary>
        internal static void Advance(float dt) { deltaTime = dt; time += dt; unscaledTime += dt; }
        internal static void Reset() { deltaTime = time = unscaledTime = 0f; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static Touch[] touchList = new Touch[0];
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        internal static void EndFrame() { down.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); StandIn.Errors.Add(message?.ToString()); }
        public static void LogException(Exception exception) { LogError(exception); }
    }
}
