// The start: does the engine's part for the splash scene. It gives the stand-in an Android-like
// persistentDataPath, puts the splash scene's Loader on a GameObject and runs frames in real time
// until Application.Quit, or for the seconds given as the first argument, printing each scene as it loads.
// The online storage is the Drive stand-in, started here on 127.0.0.1.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    const float FrameTime = 1f / 30f;

    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : float.PositiveInfinity;
        string home = Environment.GetEnvironmentVariable("HOME") ?? Path.GetTempPath();
        StandIn.PersistentDataPath = Path.Combine(home, ".gravity-sandbox", "storage", "emulated", "0", "Android", "data", "com.example.spacesim", "files");
        StandIn.SceneLoading = scene => Console.WriteLine("Scene: " + scene);
        DriveServer drive = new DriveServer();
        OnlineSaveManager.API_BASE_URL = OnlineSaveManager.CONTENT_BASE_URL = drive.Url;

        Console.WriteLine("Scene: " + CoreConstants.SCENE_SPLASH_SCREEN);
        new GameObject("Loader").AddComponent<Loader>();

        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 1; frame * FrameTime <= seconds && !StandIn.QuitRequested; frame++)
        {
            StandIn.Step(FrameTime);
            int wait = (int)(frame * FrameTime * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0) Thread.Sleep(wait);
        }
        Console.WriteLine(StandIn.QuitRequested ? "Quit" : "Stopped after " + seconds + " s");
        drive.Dispose();
        return 0;
    }
}
