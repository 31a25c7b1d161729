// Stand-in for Unity's player loop: the stand-in's own driver, not a Unity API. It keeps the scene's
// root objects, calls the MonoBehaviour messages in Unity's order, runs coroutines, delayed
// destroys and scene loads, and advances a clock a fixed step each frame. The start program and
// the tests call Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 0.02f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static bool loadingAsset;
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<float, Object>> sDestroys = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();
        static string sPendingScene;
        static bool sInFrame;

        /// <summary>Builds the named scene's objects; set by the start program.</summary>
        public static Action<string> SceneBuilder;
        public static string ActiveScene { get; private set; }
        public static int FrameCount { get; private set; }
        public static float Time { get; private set; }
        public static bool QuitRequested { get; internal set; }
        /// <summary>Exceptions thrown by the game's messages and coroutines, as Unity logs them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static IReadOnlyList<GameObject> Roots { get { return roots; } }

        /// <summary>Drops every object and coroutine so a new run starts clean.</summary>
        public static void Reset()
        {
            foreach (var go in roots.ToList()) DestroyNow(go);
            roots.Clear();
            sCoroutines.Clear();
            sDestroys.Clear();
            sPendingScene = null;
            ActiveScene = null;
            FrameCount = 0;
            Time = 0;
            QuitRequested = false;
            Exceptions.Clear();
        }

        public static void LoadScene(string sceneName)
        {
            if (ActiveScene == null) BuildScene(sceneName);
            else sPendingScene = sceneName;
        }

        static void BuildScene(string sceneName)
        {
            foreach (var go in roots.ToList())
                if (!go.dontDestroyOnLoad) DestroyNow(go);
            ActiveScene = sceneName;
            if (SceneBuilder != null) SceneBuilder(sceneName);
        }

        /// <summary>One frame: scene load, Start, FixedUpdate, Update, coroutines, end of frame, destroys.</summary>
        public static void Frame()
        {
            sInFrame = true;
            if (sPendingScene != null)
            {
                var s = sPendingScene;
                sPendingScene = null;
                BuildScene(s);
            }
            var live = LiveBehaviours();
            foreach (var b in live)
            {
                if (b.started || !b.live) continue;
                b.started = true;
                var r = Call(b, "Start");
                if (r is IEnumerator e) StartCoroutine((MonoBehaviour)b, e);
            }
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it zero or more
            // times a frame to hold a fixed rate.
            foreach (var b in live) if (b.started && b.live) Call(b, "FixedUpdate");
            // No LateUpdate pass follows: a LateUpdate method is never called here, though Unity
            // calls it after every Update.
            foreach (var b in live) if (b.started && b.live) Call(b, "Update");
            RunCoroutines(false);
            RunCoroutines(true);
            foreach (var d in sDestroys.Where(d => d.Key <= Time).ToList())
            {
                sDestroys.Remove(d);
                DestroyNow(d.Value);
            }
            FrameCount++;
            Time += FrameStep;
            sInFrame = false;
        }

        static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (var go in AllObjects(false))
                foreach (var c in go.components)
                    if (c is Behaviour b && b.live) list.Add(b);
            return list;
        }

        /// <summary>The scene's objects in hierarchy order, active ones only unless asked.</summary>
        public static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            foreach (var r in roots.ToList())
                foreach (var go in Walk(r, includeInactive)) yield return go;
        }

        internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (go.destroyed || (!includeInactive && !go.activeSelf)) yield break;
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Walk(child.gameObject, includeInactive)) yield return g;
        }

        /// <summary>Sends a message to every active object's behaviours (OnApplicationPause, OnApplicationFocus).</summary>
        public static void Broadcast(string method, object arg)
        {
            foreach (var b in LiveBehaviours()) Call(b, method, arg);
        }

        internal static void SendMessage(GameObject go, string method)
        {
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour b && b.isActiveAndEnabled) Call(b, method);
        }

        internal static object Call(Component c, string method, object arg = null)
        {
            var m = FindMethod(c.GetType(), method, arg != null);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, arg != null ? new[] { arg } : null);
            }
            catch (TargetInvocationException ex)
            {
                Report(ex.InnerException);
                return null;
            }
        }

        static MethodInfo FindMethod(Type type, string name, bool oneArg)
        {
            string key = type.FullName + "." + name + oneArg;
            if (sMethods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (oneArg ? 1 : 0));
                if (found != null) break;
            }
            sMethods[key] = found;
            return found;
        }

        static void Report(Exception ex)
        {
            Exceptions.Add(ex);
            Debug.LogException(ex);
        }

        internal static void Activate(GameObject root)
        {
            foreach (var go in Walk(root, false).ToList())
                foreach (var c in go.components.ToList())
                    if (go.activeInHierarchy) Activate(c);
        }

        internal static void Activate(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour) Call(b, "Awake");
            }
            if (b.enabled && !b.live && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.live = true;
                if (b is MonoBehaviour) Call(b, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject root)
        {
            foreach (var go in Walk(root, true).ToList())
                foreach (var c in go.components.ToList())
                    if (c is Behaviour b && b.live)
                    {
                        b.live = false;
                        StopCoroutines(b);
                        if (b is MonoBehaviour) Call(b, "OnDisable");
                    }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            sDestroys.Add(new KeyValuePair<float, Object>(Time + t, obj));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var g in Walk(go, true).ToList())
                {
                    foreach (var c in g.components.ToList()) DestroyComponent(c);
                    g.destroyed = true;
                }
                var p = go.transform.parent;
                if (p != null) p.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.live)
                {
                    b.live = false;
                    Call(b, "OnDisable");
                }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            StopCoroutines(c);
            if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy");
            c.destroyed = true;
        }

        internal static Object Instantiate(Object original)
        {
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(srcGo, null, map);
            copy.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            if (copy.activeInHierarchy) Activate(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            bool wasLoading = loadingAsset;
            loadingAsset = false;
            var go = new GameObject(src.name);
            loadingAsset = wasLoading;
            go.tag = src.tag;
            go.activeSelfFlag = src.activeSelfFlag;
            if (src.transform is RectTransform srt)
            {
                go.UseRectTransform();
                ((RectTransform)go.transform).sizeDelta = srt.sizeDelta;
            }
            go.transform.CopyFrom(src.transform);
            if (parent != null)
            {
                roots.Remove(go);
                go.transform.ParentSilently(parent);
            }
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.Attach(go);
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.transform.children) CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        /// <summary>Copies the serialized fields: public ones and those marked SerializeField.</summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                    // Events keep no runtime listeners; a serialized one exists even when the code leaves it null.
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType))
                    {
                        if (f.GetValue(to) == null) f.SetValue(to, Activator.CreateInstance(f.FieldType));
                        continue;
                    }
                    // Remap redirects only Object references and arrays of Object that point into
                    // the cloned tree. Lists, other arrays and serializable class instances are
                    // handed over as the same reference, so the copy shares them with the
                    // original, and Object references inside lists still point into the original
                    // tree. Unity's Instantiate gives the copy its own.
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            return value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            sCoroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (var co in sCoroutines.Where(c => c.owner == (object)owner)) co.done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in sCoroutines.ToList())
            {
                if (co.done || co.yieldFrame == FrameCount && !endOfFrame) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
                if (co.wait is WaitForEndOfFrame != endOfFrame) continue;
                if (Ready(co.wait)) Step(co);
            }
            sCoroutines.RemoveAll(c => c.done);
        }

        static bool Ready(object wait)
        {
            switch (wait)
            {
                case WaitForSeconds w: return Time >= w.until;
                case WWW www: return www.isDone;
                case Coroutine c: return c.done;
                // Any other yielded value resumes the coroutine on a later frame. A yielded
                // IEnumerator is not run here, whereas Unity runs it as a nested coroutine and
                // waits for it to finish.
                default: return true;
            }
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception ex)
            {
                co.done = true;
                Report(ex);
                return;
            }
            co.wait = co.routine.Current;
            // A yield made between frames (a typed command) counts as made in the frame before.
            co.yieldFrame = sInFrame ? FrameCount : FrameCount - 1;
            if (co.wait is WaitForSeconds w) w.until = Time + w.seconds;
        }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int yieldFrame;
        internal bool done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
