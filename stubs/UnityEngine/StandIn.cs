// Host-facing members of the engine stand-in (not part of Unity): step frames, set touches and
// keys, send pause and focus, fill the device's installed packages, read what was recorded, and
// reset everything for the next test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class StandIn
    {
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool Online = true;
        public static bool QuitRequested;
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        public static readonly HashSet<string> InstalledPackages = new HashSet<string>();
        // Called when a scene has been loaded, before sceneLoaded: the host or a test builds what the scene holds.
        public static Action<string> SceneLoading;

        public static string PersistentDataPath
        {
            get { return Application.persistentDataPath; }
            set { Directory.CreateDirectory(value); Application.persistentDataPath = value; }
        }

        public static void Step(float seconds) { Runtime.Step(seconds); }
        public static void Run(float seconds, float frameTime = 1f / 30f)
        {
            for (float t = 0f; t < seconds - 1e-4f; t += frameTime) Runtime.Step(frameTime);
        }

        public static void SetTouches(params Touch[] touches) { Input.touchList = touches.ToArray(); }
        public static void PressKey(KeyCode key) { Input.down.Add(key); }

        public static void SendPause(bool paused) { Broadcast("OnApplicationPause", paused); }
        public static void SendFocus(bool focused) { Broadcast("OnApplicationFocus", focused); }
        static void Broadcast(string message, object value)
        {
            foreach (GameObject go in Runtime.AllSceneObjects().ToList()) Runtime.SendMessage(go, message, value);
        }

        public static void Reset()
        {
            Runtime.Reset();
            Resources.ClearCache();
            Time.Reset();
            Input.touchList = new Touch[0]; Input.down.Clear();
            Online = true; QuitRequested = false; SceneLoading = null;
            OpenedUrls.Clear(); Errors.Clear(); InstalledPackages.Clear();
            SceneManagement.SceneManager.Reset();
            RenderSettings.skybox = null;
            Services.Reset();
        }
    }
}
