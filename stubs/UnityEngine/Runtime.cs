// Stand-in for the engine's player loop: lifecycle messages, coroutines, Invoke, deferred
// Destroy, scene switches, and the deep copy that Instantiate makes. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Runtime
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool creatingAssets;
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(float, MonoBehaviour, string)> invokes = new List<(float, MonoBehaviour, string)>();
        internal static int frame;
        internal static string pendingScene;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            var all = new List<GameObject>();
            foreach (GameObject root in roots.ToList()) AddTree(root.transform, all);
            return all;
        }
        static void AddTree(Transform t, List<GameObject> all)
        {
            if (t.gameObject.destroyed) return;
            all.Add(t.gameObject);
            foreach (Transform child in t.children.ToList()) AddTree(child, all);
        }
        static List<MonoBehaviour> LiveBehaviours()
        {
            return AllSceneObjects().SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>().ToList();
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static void Call(Component target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return;
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args.Take(1).ToArray()); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void SendMessage(GameObject go, string name, object value)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) Call(mb, name, value);
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, nowActive);
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (nowActive && !mb.awoken) Awaken(mb);
                else if (mb.enabled) Call(mb, nowActive ? "OnEnable" : "OnDisable");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.finished = true; return; }
            try
            {
                if (!co.routine.MoveNext()) { co.finished = true; return; }
            }
            catch (Exception e) { co.finished = true; Debug.LogException(e); return; }
            object current = co.routine.Current;
            co.waitingFor = current;
            if (current is WaitForSeconds wait) co.resumeTime = Time.time + wait.seconds;
            else if (current is IEnumerator nested) co.waitingFor = StartCoroutine(co.owner, nested);
            co.resumeFrame = frame + 1;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.finished) continue;
                bool ready;
                if (co.waitingFor is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (co.waitingFor is WaitForSeconds) ready = Time.time >= co.resumeTime;
                else if (co.waitingFor is Coroutine other) ready = other.finished;
                else ready = frame >= co.resumeFrame;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.finished);
        }

        internal static void Step(float deltaTime)
        {
            frame++;
            Time.Advance(deltaTime);
            Physics.Step();
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            ResumeCoroutines(false);
            foreach (var invoke in invokes.Where(i => i.Item1 <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.Item2) Call(invoke.Item2, invoke.Item3);
            }
            foreach (MonoBehaviour mb in LiveBehaviours())
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            ResumeCoroutines(true);
            foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            if (pendingScene != null) LoadPendingScene();
            Input.EndFrame();
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            // Anything that is neither a GameObject nor a non-Transform component, a Transform
            // included, is only flagged destroyed by the last branch, and a Transform stays in its
            // object's component list; Unity instead refuses to destroy a Transform and logs an
            // error.
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList())
                    if (c is MonoBehaviour mb && mb.awoken)
                    {
                        if (mb.enabled && go.activeInHierarchy) Call(mb, "OnDisable");
                        Call(mb, "OnDestroy");
                    }
                go.components.ForEach(c => c.destroyed = true);
                go.destroyed = true;
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component comp && !(obj is Transform))
            {
                // Destroying a single behaviour calls OnDestroy but never OnDisable, even when it
                // is enabled on an active object; Unity calls OnDisable first.
                if (comp is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
                comp.gameObject.components.Remove(comp);
                comp.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void LoadPendingScene()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject root in roots.ToList()) if (!root.keptOnLoad) DestroyNow(root);
            SceneManager.activeScene = new Scene(scene);
            StandIn.SceneLoading?.Invoke(scene);
            SceneManager.RaiseLoaded();
        }

        internal static void Reset()
        {
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            roots.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
            pendingScene = null; frame = 0;
        }
    }

    // Instantiate: copies a hierarchy with its components; references into the original point into the copy.
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            bool wasCreating = Runtime.creatingAssets;
            Runtime.creatingAssets = true;
            GameObject root;
            try { root = CopyTree(source, map); } finally { Runtime.creatingAssets = wasCreating; }
            foreach (var pair in map.ToList()) if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            root.name = source.name + "(Clone)";
            foreach (Object o in map.Values) if (o is GameObject g) g.isAsset = false;
            if (position.HasValue) { root.transform.localPosition = position.Value; root.transform.localRotation = rotation.Value; }
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            else Runtime.roots.Add(root);
            if (root.activeInHierarchy) Awaken(root);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform, true);
            copy.tag = source.tag; copy.layer = source.layer; copy.activeSelfFlag = source.activeSelfFlag;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyFrom(source.transform);
            foreach (Component c in source.components.Skip(1))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void Awaken(GameObject go)
        {
            foreach (Component c in go.components.ToList()) Runtime.Awaken(c);
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Awaken(child.gameObject);
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform) return;
            if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = engineType || ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly);
                    if (serialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                // A UnityEvent field in the copy starts empty, so its persistent listeners are
                // lost; Unity's Instantiate copies them.
                case Events.UnityEventBase e: return Activator.CreateInstance(e.GetType());
                case Array a:
                    Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    IList newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
                // A plain class instance held in a field is shared by reference between the
                // original and the copy; Unity serializes a [Serializable] class and gives the
                // copy its own instance.
                default: return value;
            }
        }
    }
}
