// Test helper: resets the stand-in and the game's statics, gives each test an Android-like
// persistentDataPath, begins behind Loader's genuine check and steps frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection { }

[Collection("Game")]
public abstract class GameTest : IDisposable
{
    protected const float Frame = 1f / 30f;
    readonly string root = Path.Combine(Path.GetTempPath(), "gravity-tests", Guid.NewGuid().ToString("N"));
    protected readonly string DataPath;

    protected GameTest()
    {
        StandIn.Reset();
        ResetGameStatics();
        // No test reaches the real online addresses: they point at a closed port on this machine.
        OnlineSaveManager.API_BASE_URL = OnlineSaveManager.CONTENT_BASE_URL = "http://127.0.0.1:9";
        DataPath = Path.Combine(root, "storage", "emulated", "0", "Android", "data", "com.example.spacesim", "files");
        StandIn.PersistentDataPath = DataPath;
    }

    public void Dispose()
    {
        StandIn.Reset();
        try { Directory.Delete(root, true); } catch (IOException) { }
    }

    // Every static field of the game's own types goes back to the value its initializer gave it:
    // the first test takes a deep copy of them all, each test starts from a fresh copy of that.
    static List<(FieldInfo, object)> initialStatics;

    protected static void ResetGameStatics()
    {
        if (initialStatics == null)
        {
            var types = typeof(Loader).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition).ToList();
            types.ForEach(t => RuntimeHelpers.RunClassConstructor(t.TypeHandle));
            initialStatics = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .Select(f => (f, DeepCopy(f.GetValue(null), new Dictionary<object, object>(ReferenceEqualityComparer.Instance)))).ToList();
        }
        foreach (var (field, value) in initialStatics)
            field.SetValue(null, DeepCopy(value, new Dictionary<object, object>(ReferenceEqualityComparer.Instance)));
    }

    static object DeepCopy(object value, Dictionary<object, object> copies)
    {
        if (value == null || value is string || value is Type || value is Delegate || value is UnityEngine.Object
            || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
        if (copies.TryGetValue(value, out object done)) return done;
        if (value is Array array)
        {
            Array arrayCopy = (Array)array.Clone();
            copies[value] = arrayCopy;
            for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(DeepCopy(array.GetValue(i), copies), i);
            return arrayCopy;
        }
        object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
        copies[value] = copy;
        for (Type t = value.GetType(); t != null; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                f.SetValue(copy, DeepCopy(f.GetValue(value), copies));
        return copy;
    }

    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

    // The game data as a new run reads it back from the device.
    protected void ReloadSavedData() { ModuleGameDataManager.initGameData(File.ReadAllBytes(Path.Combine(DataPath, "DefaultGame"))); }

    // The splash scene: its Loader runs its genuine check on the first frame; the test then sets
    // the result it may not get, and the real Loader goes on with its modules.
    protected static Loader StartBehindGenuineCheck()
    {
        Loader loader = new GameObject("Loader").AddComponent<Loader>();
        StandIn.Step(Frame);
        typeof(Loader).GetField("genuineApp", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(loader, true);
        return loader;
    }

    protected static void StartGameToMain()
    {
        StartBehindGenuineCheck();
        RunUntil(() => Scene == CoreConstants.SCENE_MAIN_MENU, 10f);
    }

    protected static void RunUntil(Func<bool> condition, float maxSeconds)
    {
        for (float t = 0f; t < maxSeconds && !condition(); t += Frame) StandIn.Step(Frame);
        Assert.True(condition(), "condition not met within " + maxSeconds + " s");
    }

    protected static GameObject NewCanvas()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        return canvas;
    }

    // A UI object under the parent (none: a root) with a RectTransform and the components given.
    protected static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        foreach (Type t in components) go.AddComponent(t);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // A UI object under the parent, then its component of type T (added if it has none).
    protected static T Ui<T>(string name, Transform parent) where T : Component
    {
        GameObject go = Ui(name, parent);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // The planets a game scene needs: an inactive PlanetsMaterials holder whose five looks are one
    // mesh with two materials, then the main camera with the planets model and its planet prefab.
    protected static void PlanetsScene()
    {
        GameObject look = new GameObject("PlanetLook", typeof(MeshRenderer));
        look.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material((Shader)null), new Material((Shader)null) };
        GameObject materials = new GameObject("PlanetsMaterials");
        materials.SetActive(false);
        PlanetsMaterials pm = materials.AddComponent<PlanetsMaterials>();
        pm.planetPrefabPlain = pm.planetPrefabAsteroid = pm.planetPrefabSun = pm.planetPrefabEarth = pm.planetPrefabPayedTexture = look;
        materials.SetActive(true);
        GameObject camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        camera.SetActive(false);
        camera.AddComponent<PlanetsModel>().PlanetPrefab = new GameObject("Planet", typeof(Planet));
        camera.SetActive(true);
    }
}
