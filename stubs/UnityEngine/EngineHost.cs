// Stand-in for the Unity player itself: the scene list, the frame loop the host steps (Starts, Updates,
// coroutines, tweens, end-of-frame work, destroys), scene loading and Instantiate. The host (example/) and the
// tests drive it; the scripts only see the ordinary Unity API around it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal bool done;
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static string pendingScene;
        static string persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-prefs");

        /// <summary>Raised once a frame with the frame's delta time, after Updates and coroutines.</summary>
        public static event Action<float> FrameTick;
        public static bool Online { get; set; } = true;
        public static float GameTime { get; private set; }

        public static string PersistentDataPath
        {
            get { return persistentDataPath; }
            set { persistentDataPath = value; System.IO.Directory.CreateDirectory(value); PlayerPrefs.Reload(); }
        }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }
        public static void RegisterPrefab(string resourcePath, GameObject prefab) { prefabs[resourcePath] = prefab; }
        internal static GameObject FindPrefab(string path) { GameObject p; return prefabs.TryGetValue(path, out p) ? p : null; }

        /// <summary>Turns a built hierarchy into a prefab asset: out of the scene, active, with no lifecycle.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root.transform.SetParent(null, false);
            roots.Remove(root);
            root.isAsset = true;
            root.active = true;
            return root;
        }

        internal static void RequestScene(string name) { pendingScene = name; }

        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (var go in roots.Where(g => !g.dontDestroyOnLoad).ToList()) DestroyNow(go);
            Action build;
            // An unregistered name throws here, after the old roots are already destroyed, where
            // Unity's SceneManager only logs an error.
            if (!scenes.TryGetValue(name, out build)) throw new ArgumentException("Scene '" + name + "' is not registered.");
            build();
        }

        public static void Step()
        {
            if (pendingScene != null) LoadScene(pendingScene);
            GameTime += Time.deltaTime;
            foreach (var b in LiveBehaviours().Where(b => !b.started).ToList())
            {
                if (b.started || !IsRunning(b)) continue;
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in LiveBehaviours().Where(b => b.started).ToList())
                if (IsRunning(b)) Send(b, "Update");
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.waitingOn is WaitForEndOfFrame) continue;
                if (c.waitingOn is Coroutine && !((Coroutine)c.waitingOn).done) continue;
                if (c.waitingOn is WaitForSeconds && GameTime < c.resumeAt) continue;
                Resume(c);
            }
            if (FrameTick != null) FrameTick(Time.deltaTime);
            foreach (var c in coroutines.Where(c => !c.done && c.waitingOn is WaitForEndOfFrame).ToList()) Resume(c);
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
        }

        public static void Wait(float seconds)
        {
            float end = GameTime + seconds - 0.0001f;
            do Step(); while (GameTime < end);
        }

        public static void Quit() { PlayerPrefs.Save(); }

        // ---- objects and lifecycle ----

        static IEnumerable<GameObject> Walk(GameObject go, bool activeOnly)
        {
            if (activeOnly && !go.activeSelf) yield break;
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (var g in Walk(child.gameObject, activeOnly)) yield return g;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return roots.ToList().SelectMany(r => Walk(r, true));
        }

        internal static IEnumerable<Component> LiveComponents(Type type)
        {
            return LiveObjects().SelectMany(g => g.components.ToList()).Where(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return LiveComponents(typeof(MonoBehaviour)).Cast<MonoBehaviour>();
        }

        static bool IsRunning(Behaviour b) { return b && b.awoken && b.enabled && b.gameObject.activeInHierarchy; }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(Component c, string message)
        {
            MethodInfo m;
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out m))
            {
                for (var t = c.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        internal static void Report(Exception e)
        {
            // Exceptions from messages and coroutines are only printed to the console here; Unity
            // writes them to its log through Debug.LogException.
            Console.WriteLine("[exception] " + e);
        }

        internal static void Wake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            Send(c, "Awake");
            Enable(c);
        }

        internal static void Enable(Component c)
        {
            var b = c as Behaviour;
            if (b == null || c.live || !c.awoken || c.destroyed || !b.enabled || !c.gameObject.activeInHierarchy) return;
            c.live = true;
            Send(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!c.live) return;
            c.live = false;
            Send(c, "OnDisable");
            coroutines.Where(k => k.owner == c).ToList().ForEach(StopCoroutine);
        }

        /// <summary>Runs Awake/OnEnable or OnDisable on the part of the hierarchy whose active state changed.</summary>
        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (go.activeInHierarchy == wasActive) return;
            foreach (var g in Walk(go, false).ToList())
            {
                if (!IsUnder(g, go)) continue;
                foreach (var c in g.components.ToList())
                {
                    if (g.activeInHierarchy) { if (!c.awoken) Wake(c); else Enable(c); }
                    else Disable(c);
                }
            }
        }

        // True when every object between g and top (exclusive) is active, so g's state follows top's.
        static bool IsUnder(GameObject g, GameObject top)
        {
            for (var t = g.transform; t != null && t.gameObject != top; t = t.parentTransform)
                if (!t.gameObject.activeSelf) return false;
            return true;
        }

        internal static void DestroyLater(Object obj)
        {
            if (obj && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var comp = obj as Component;
            if (comp != null)
            {
                // Destroying a Transform is silently ignored here, while Unity logs an error
                // refusing it.
                if (comp is Transform) return;
                Kill(comp);
                comp.gameObject.components.Remove(comp);
                return;
            }
            var go = (GameObject)obj;
            if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            else roots.Remove(go);
            foreach (var g in Walk(go, false).ToList())
            {
                foreach (var c in g.components.ToList()) Kill(c);
                g.destroyed = true;
            }
        }

        static void Kill(Component c)
        {
            Disable(c);
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
            coroutines.Where(k => k.owner == c).ToList().ForEach(StopCoroutine);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            c.done = true;
            coroutines.Remove(c);
        }

        static void Resume(Coroutine c)
        {
            c.waitingOn = null;
            while (!c.done)
            {
                if (!c.owner || c.stack.Count == 0) { StopCoroutine(c); return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e); StopCoroutine(c); return; }
                if (!more) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                if (y is WaitForSeconds) c.resumeAt = GameTime + ((WaitForSeconds)y).seconds;
                // Any other yielded value, null included, resumes on the next Step here, while
                // Unity keeps waiting on things such as an unfinished AsyncOperation.
                c.waitingOn = y;
                return;
            }
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            var source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = CopyHierarchy(source, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                CopyFields(pair.Key, pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (copy.activeSelf) ActivationChanged(copy, false);
            return original is Component ? map[original] : copy;
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.active = source.active;
            if (parent != null)
            {
                roots.Remove(go);
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            var st = (RectTransform)source.transform;
            var dt = (RectTransform)go.transform;
            dt.localPosition = st.localPosition; dt.localScale = st.localScale; dt.eulerAngles = st.eulerAngles;
            dt.sizeDelta = st.sizeDelta; dt.offsetMin = st.offsetMin; dt.offsetMax = st.offsetMax;
            map[source] = go;
            map[st] = dt;
            foreach (var c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                n.Attach(go);
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children.ToList()) CopyHierarchy(child.gameObject, go.transform, map);
            return go;
        }

        // Copies what Unity serializes: public fields and [SerializeField] ones of the scripts, and the
        // whole state of the engine's own components. References into the copied hierarchy point at the copies;
        // listeners added with AddListener are not copied.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(EngineHost).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            var obj = value as Object;
            if (obj != null) { Object m; return map.TryGetValue(obj, out m) ? m : value; }
            // Every UnityEvent comes back empty here, so even listeners set up on the prefab are
            // lost, while Unity's Instantiate keeps persistent listeners.
            if (value is Events.UnityEvent) return Activator.CreateInstance(value.GetType());
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            // A List or a serializable class instance in a script field is returned as the same
            // reference here, so clone and original share it, while Unity gives the clone its own
            // copy.
            return value;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
}
