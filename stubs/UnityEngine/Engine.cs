// Stand-in for the Unity engine: the driver that runs frames, messages, coroutines, Invoke and Destroy.
// Not Unity API and not Unity's code; written for this project so its game code can run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    public static class Engine
    {
        /// <summary>
        /// Each Step moves time forward by exactly this amount (time = frame × FrameTime, so frame
        /// 3 is at 0.05 s), unlike Unity, where frame times follow the real clock.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        internal const float FixedStep = 0.02f;

        internal static int frame;
        internal static double time;
        internal static double fixedTime;
        internal static bool inFixedUpdate;
        internal static bool loading;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();

        public static event Action Resetting;
        public static event Action FrameUpdate;
        public static event Action<string> Log;
        public static event Action<AudioClip> SoundPlayed;

        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Live scene objects (not prefabs), in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects
        {
            get
            {
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && !go.IsAsset) yield return go;
            }
        }

        // ---------------------------------------------------------------- driver

        public static void Reset(int seed = 0)
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            pendingDestroy.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Physics2DWorld.Clear();
            frame = 0;
            time = 0;
            fixedTime = 0;
            inFixedUpdate = false;
            loading = false;
            InputState.Clear();
            UnityEngine.Random.InitState(seed);
            Resetting?.Invoke();
        }

        public static void BeginLoad() { loading = true; }

        public static void EndLoad()
        {
            loading = false;
            List<Component> all = All<Component>();
            foreach (Component c in all)
                if (!(c is MonoBehaviour) && !c.destroyed && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset) c.Activated();
            foreach (Component c in all)
                if (c is MonoBehaviour mb && mb.gameObject.activeInHierarchy && !mb.gameObject.IsAsset) Activate(mb);
        }

        public static void MarkPrefab(GameObject go) { go.prefabMark = true; }

        public static void Step()
        {
            frame++;
            time = frame * (double)FrameTime;

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started || !mb.enableSent || mb.destroyed) continue;
                mb.started = true;
                object r = Messages.Send(mb, "Start");
                if (r is IEnumerator e) Coroutines.Start(mb, e);
            }

            while (fixedTime + FixedStep <= time + 1e-9)
            {
                fixedTime += FixedStep;
                inFixedUpdate = true;
                try
                {
                    SendToAll("FixedUpdate");
                    Physics2DWorld.Step(FixedStep);
                }
                finally { inFixedUpdate = false; }
            }

            InputState.BeginFrame();
            SendToAll("Update");
            Coroutines.Tick();
            Invokes.Tick();
            if (FrameUpdate != null)
            {
                foreach (Action a in FrameUpdate.GetInvocationList())
                {
                    try { a(); }
                    catch (Exception ex) { LogException(ex); }
                }
            }
            SendToAll("LateUpdate");
            RunPendingDestroys();
        }

        public static void Run(float seconds)
        {
            double end = time + seconds - 1e-6;
            while (time < end) Step();
        }

        public static void SetMouseWorld(Vector3 world)
        {
            Camera cam = Camera.main;
            Vector3 s = cam != null ? cam.WorldToScreenPoint(world) : world;
            InputState.mousePosition = new Vector3(s.x, s.y, 0);
        }

        public static void SetMouseButton(int button, bool down) => InputState.SetButton(button, down);
        public static void SetKey(KeyCode key, bool down) => InputState.SetKey(key, down);

        // ---------------------------------------------------------------- logging

        internal static void Write(string line) => Log?.Invoke(line);

        internal static void LogException(Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null) ex = ex.InnerException;
            string first = "";
            if (ex.StackTrace != null)
            {
                string[] lines = ex.StackTrace.Split('\n');
                if (lines.Length > 0) first = " " + lines[0].Trim();
            }
            // Only the exception's type, message and first stack-trace line are written, whereas
            // Unity's console keeps the whole stack trace.
            Write("Exception: " + ex.GetType().Name + ": " + ex.Message + first);
        }

        internal static void RaiseSoundPlayed(AudioClip clip)
        {
            if (SoundPlayed == null) return;
            foreach (Action<AudioClip> a in SoundPlayed.GetInvocationList())
            {
                try { a(clip); }
                catch (Exception ex) { LogException(ex); }
            }
        }

        // ---------------------------------------------------------------- registry

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> RootObjects()
        {
            foreach (GameObject go in SceneObjects)
                if (go.transform.parentTransform == null) yield return go;
        }

        /// <summary>Snapshot of live components of type T in creation order (assets included).</summary>
        internal static List<T> All<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list;
        }

        internal static List<MonoBehaviour> Behaviours() => All<MonoBehaviour>();

        internal static Component CreateComponent(GameObject go, Type type, bool addRequired = true)
        {
            if (type == typeof(Transform)) return go.transform;
            if (addRequired)
                foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                    foreach (Type t in new[] { req.m_Type0, req.m_Type1 })
                        if (t != null && !t.IsAbstract && go.GetComponent(t) == null) go.AddComponent(t);

            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(go);
            components.Add(c);
            return c;
        }

        /// <summary>AddComponent: empty serialized collections, defaults, then Awake/OnEnable if live.</summary>
        internal static void ComponentAdded(Component c)
        {
            Cloner.FillEmptySerialized(c);
            c.Added();
            if (loading || c.gameObject.IsAsset || !c.gameObject.activeInHierarchy) return;
            if (c is MonoBehaviour mb) Activate(mb);
            else c.Activated();
        }

        // ---------------------------------------------------------------- lifecycle

        static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.Send(mb, "Awake");
            }
            if (mb.enabled && !mb.enableSent && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableSent = true;
                Messages.Send(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.enableSent)
            {
                mb.enableSent = false;
                Messages.Send(mb, "OnDisable");
            }
        }

        static void Subtree(GameObject go, bool onlyActive, List<GameObject> into)
        {
            if (onlyActive && !go.activeSelfValue) return;
            into.Add(go);
            foreach (Transform c in go.transform.children.ToArray()) Subtree(c.gameObject, onlyActive, into);
        }

        static List<MonoBehaviour> BehavioursIn(List<GameObject> gos)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject g in gos)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        internal static void HierarchyActivityChanged(GameObject go, bool active)
        {
            if (loading || go.IsAsset || go.destroyed) return;
            List<GameObject> gos = new List<GameObject>();
            if (active) WakeSubtree(go);
            else
            {
                Subtree(go, false, gos);
                foreach (MonoBehaviour mb in BehavioursIn(gos))
                {
                    Coroutines.Stop(mb, c => true);
                    Deactivate(mb);
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (loading || mb.destroyed || mb.gameObject.IsAsset || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Activate(mb);
            else Deactivate(mb);
        }

        /// <summary>The copies made by Instantiate wake up as a whole, as in Unity.</summary>
        internal static void ActivateNew(GameObject root)
        {
            if (loading || root.IsAsset || !root.activeInHierarchy) return;
            WakeSubtree(root);
        }

        /// <summary>The engine's own components of the active part of the tree, then Awake/OnEnable of the scripts.</summary>
        static void WakeSubtree(GameObject root)
        {
            List<GameObject> gos = new List<GameObject>();
            Subtree(root, true, gos);
            foreach (GameObject g in gos)
                foreach (Component c in g.components.ToArray())
                    if (!(c is MonoBehaviour) && !c.destroyed) c.Activated();
            foreach (MonoBehaviour mb in BehavioursIn(gos))
                if (mb.gameObject.activeInHierarchy) Activate(mb);
        }

        static void SendToAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.enableSent && !mb.destroyed) Messages.Send(mb, message);
        }

        // ---------------------------------------------------------------- destroy

        internal static void QueueDestroy(Object obj, float delay)
        {
            pendingDestroy.Add((obj, time + Math.Max(0f, delay)));
        }

        static void RunPendingDestroys()
        {
            List<(Object obj, double due)> now = new List<(Object, double)>();
            for (int i = pendingDestroy.Count - 1; i >= 0; i--)
            {
                if (pendingDestroy[i].due <= time + 1e-6)
                {
                    now.Insert(0, pendingDestroy[i]);
                    pendingDestroy.RemoveAt(i);
                }
            }
            foreach ((Object obj, double _) in now)
                if (!obj.destroyed) DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.destroyed) return;
            List<GameObject> gos = new List<GameObject>();
            Subtree(go, false, gos);
            List<MonoBehaviour> mbs = BehavioursIn(gos);
            foreach (MonoBehaviour mb in mbs)
            {
                Coroutines.Stop(mb, c => true);
                Deactivate(mb);
            }
            foreach (MonoBehaviour mb in mbs)
                if (mb.awoken && !mb.destroyed) Messages.Send(mb, "OnDestroy");
            foreach (GameObject g in gos)
            {
                foreach (Component c in g.components.ToArray()) Remove(c);
                g.destroyed = true;
                objects.Remove(g);
            }
            go.transform.parentTransform?.children.Remove(go.transform);
            go.transform.parentTransform = null;
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Coroutines.Stop(mb, x => true);
                Deactivate(mb);
                if (mb.awoken) Messages.Send(mb, "OnDestroy");
            }
            Remove(c);
            c.gameObject.components.Remove(c);
        }

        static void Remove(Component c)
        {
            if (c.destroyed) return;
            c.destroyed = true;
            components.Remove(c);
            if (c is MonoBehaviour mb) Invokes.Cancel(mb);
            c.OnRemoved();
        }
    }

    /// <summary>Messages by name: the most-derived declaration wins, private ones too.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition || m.GetParameters().Length > 1) continue;
                    if (found == null || m.GetParameters().Length < found.GetParameters().Length) found = m;
                }
            }
            cache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls the message if the type has it; exceptions are logged. Returns its result.</summary>
        internal static object Send(MonoBehaviour target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && (arg == null || !ps[0].ParameterType.IsInstanceOfType(arg))) return null;
            try
            {
                return m.Invoke(target, ps.Length == 0 ? null : new[] { arg });
            }
            catch (Exception ex)
            {
                Engine.LogException(ex);
                return null;
            }
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear() => running.Clear();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner != (object)owner || c.finished || !which(c)) continue;
                c.finished = true;
                running.Remove(c);
            }
        }

        static void Advance(Coroutine c)
        {
            if (c.finished) return;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception ex)
            {
                Engine.LogException(ex);
                more = false;
            }
            if (c.finished) return;   // stopped from inside
            if (!more)
            {
                Finish(c);
                return;
            }
            c.resumeFrame = Engine.frame + 1;
            c.resumeTime = 0;
            // Only WaitForSeconds, a Coroutine and a nested IEnumerator are told apart here, and
            // any other yielded value, null included, resumes after Update on the next frame;
            // Unity instead resumes WaitForFixedUpdate after the physics step and
            // WaitForEndOfFrame at the end of the frame.
            switch (c.routine.Current)
            {
                case WaitForSeconds w:
                    c.resumeTime = Engine.time + w.seconds;
                    break;
                case Coroutine other:
                    if (!other.finished) c.waitingFor = other;
                    break;
                case IEnumerator nested:
                    Coroutine child = Start(c.owner, nested);
                    if (child != null && !child.finished) c.waitingFor = child;
                    break;
            }
        }

        static void Finish(Coroutine c)
        {
            c.finished = true;
            running.Remove(c);
            foreach (Coroutine w in running.ToArray())
            {
                if (w.waitingFor != c || w.finished) continue;
                w.waitingFor = null;
                Advance(w);
            }
        }

        /// <summary>After Update: resume the coroutines whose wait is over.</summary>
        internal static void Tick()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.finished || c.waitingFor != null) continue;
                if (Engine.frame < c.resumeFrame || Engine.time < c.resumeTime - 1e-6) continue;
                Advance(c);
            }
        }
    }

    internal static class Invokes
    {
        sealed class Entry
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float repeat;
            public bool cancelled;
        }

        static readonly List<Entry> entries = new List<Entry>();

        internal static void Clear() => entries.Clear();

        internal static void Add(MonoBehaviour target, string method, float delay, float repeat)
        {
            entries.Add(new Entry { target = target, method = method, due = Engine.time + Math.Max(0f, delay), repeat = repeat });
        }

        internal static void Cancel(MonoBehaviour target)
        {
            foreach (Entry e in entries.ToArray())
            {
                if (e.target != (object)target) continue;
                e.cancelled = true;
                entries.Remove(e);
            }
        }

        internal static void Tick()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (e.cancelled || e.due > Engine.time + 1e-6) continue;
                if (e.target.destroyed) { entries.Remove(e); continue; }
                if (e.repeat > 0) e.due += e.repeat;
                else entries.Remove(e);
                MethodInfo m = Messages.Find(e.target.GetType(), e.method);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
                    continue;
                }
                Messages.Send(e.target, e.method);
            }
        }
    }
}
