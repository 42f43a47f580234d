// Stand-in for Unity's Resources: finds a file under the Resources folder by its path without
// extension. A .prefab is plain text, a line an object: its path from the root ('.' for the root),
// its component type names, and optional field settings "field=value" for the component before
// them (a value that names a path in the prefab refers to that object). .wav is a blank clip,
// .png a blank texture or sprite, .mat a material named after the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> componentTypes = new Dictionary<string, Type>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.Name;
            if (cache.TryGetValue(key, out Object cached)) return cached;
            string full = Path.Combine(StandIn.ResourcesPath, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault();
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            Object loaded;
            switch (Path.GetExtension(file))
            {
                case ".prefab": loaded = LoadPrefab(name, File.ReadAllLines(file)); break;
                case ".wav": loaded = new AudioClip { name = name }; break;
                case ".mat": loaded = new Material((Shader)null) { name = name }; break;
                case ".png":
                    Texture2D tex = new Texture2D(2, 2) { name = name };
                    if (new FileInfo(file).Length > 0) tex.LoadImage(File.ReadAllBytes(file));
                    // Any .png gives a Sprite covering the whole texture, whereas Unity gives one
                    // only for a texture imported as a sprite and null otherwise.
                    loaded = systemTypeInstance == typeof(Sprite)
                        ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero) : (Object)tex;
                    loaded.name = name;
                    break;
                default: return null;
            }
            if (!systemTypeInstance.IsInstanceOfType(loaded)) return null;
            return cache[key] = loaded;
        }

        internal static void ClearCache() { cache.Clear(); }

        static GameObject LoadPrefab(string name, string[] lines)
        {
            bool wasCreating = Runtime.creatingAssets;
            Runtime.creatingAssets = true;
            try
            {
                GameObject root = new GameObject(name);
                var settings = new List<(Component, string, string)>();
                foreach (string line in lines.Where(l => l.Trim().Length > 0))
                {
                    string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    GameObject go = words[0] == "." ? root : MakePath(root, words[0]);
                    Component last = null;
                    foreach (string word in words.Skip(1))
                    {
                        int eq = word.IndexOf('=');
                        if (eq > 0) settings.Add((last, word.Substring(0, eq), word.Substring(eq + 1)));
                        else last = go.GetComponent(ComponentType(word)) ?? go.AddComponent(ComponentType(word));
                    }
                }
                foreach (var (component, field, value) in settings)
                {
                    FieldInfo f = component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    object v = f.FieldType == typeof(GameObject)
                        ? (value == "." ? root : root.transform.Find(value).gameObject)
                        : Convert.ChangeType(value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture);
                    f.SetValue(component, v);
                }
                return root;
            }
            finally { Runtime.creatingAssets = wasCreating; }
        }

        static GameObject MakePath(GameObject root, string path)
        {
            Transform current = root.transform;
            foreach (string part in path.Split('/'))
            {
                Transform next = current.Find(part);
                if (next == null)
                {
                    next = new GameObject(part).transform;
                    next.SetParent(current, false);
                }
                current = next;
            }
            return current.gameObject;
        }

        static Type ComponentType(string name)
        {
            if (componentTypes.TryGetValue(name, out Type t)) return t;
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
                .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
            if (t == null) throw new InvalidOperationException("unknown component type in prefab: " + name);
            return componentTypes[name] = t;
        }
    }
}
