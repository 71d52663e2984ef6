// A plain stand-in for the Unity engine: the one static world (scene, assets, life cycle, frames,
// coroutines, destruction, scene loading). The host program drives it through this class.
// Not Unity's code; written from what the game's scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A running coroutine: a stack of nested enumerators and what it waits for.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal int waitFrame = -1;
        internal float waitUntil = -1;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
    }

    /// <summary>Waits the given simulated time in a coroutine.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The engine's world; the host builds scenes and assets and runs frames through it.</summary>
    public static class Engine
    {
        static readonly List<GameObject> sceneRoots = new List<GameObject>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<Component> startQueue = new List<Component>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int suspended;
        static string sceneToLoad;

        /// <summary>True while the host builds prefab assets: objects made then are assets, never in a scene.</summary>
        public static bool BuildingAsset { get; private set; }
        public static int frameCount { get; private set; }
        public static float time { get; private set; }
        public static bool QuitRequested { get; internal set; }
        /// <summary>Errors and exceptions the scripts logged, in order.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Forgets everything: scenes, objects, coroutines, time. For a fresh start of the host.</summary>
        public static void Reset()
        {
            sceneRoots.Clear(); running.Clear(); startQueue.Clear(); destroyQueue.Clear(); scenes.Clear();
            Errors.Clear();
            suspended = 0; sceneToLoad = null; frameCount = 0; time = 0; QuitRequested = false;
            BuildingAsset = false;
        }

        /// <summary>Builds a prefab asset: no life-cycle message reaches what is made inside.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            BuildingAsset = true;
            try { return build(); }
            finally { BuildingAsset = false; }
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        public static IReadOnlyList<GameObject> Roots => sceneRoots;

        internal static void AddRoot(GameObject go)
        {
            if (!go.isAsset && !sceneRoots.Contains(go)) sceneRoots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => sceneRoots.Remove(go);

        // ---- life cycle ----

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (m != null) break;
            }
            return messages[(type, name)] = m;
        }

        static void Send(Component c, string name)
        {
            if (c is not MonoBehaviour mb) return;
            MethodInfo m = Message(c.GetType(), name);
            if (m == null) return;
            try
            {
                // Any message found here that returns an IEnumerator is started as a coroutine,
                // Awake included; Unity runs a returned enumerator this way for Start but rejects
                // an Awake coroutine with a script error.
                object result = m.Invoke(c, null);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        static void Activate(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (c.destroyed || (c is Behaviour b && !b.enabled) || !c.gameObject.activeInHierarchy) return;
            if (c is Behaviour && !c.live)
            {
                c.live = true;
                Send(c, "OnEnable");
            }
            if (c is MonoBehaviour && !c.started && !c.startQueued)
            {
                c.startQueued = true;
                startQueue.Add(c);
            }
        }

        static void Deactivate(Component c)
        {
            if (!c.live) return;
            c.live = false;
            Send(c, "OnDisable");
        }

        static bool Quiet(GameObject go) => suspended > 0 || go.isAsset;

        internal static void ComponentAdded(Component c)
        {
            if (!Quiet(c.gameObject) && c.gameObject.activeInHierarchy) Activate(c);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (Quiet(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b);
            else Deactivate(b);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            if (Quiet(go)) return;
            bool now = go.activeInHierarchy;
            if (!wasActive && now) Awaken(go);
            else if (wasActive && !now) Sleep(go);
        }

        static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList()) Activate(c);
            foreach (Transform child in go.transform.children.ToList()) Awaken(child.gameObject);
        }

        static void Sleep(GameObject go)
        {
            foreach (Component c in go.components.ToList())
            {
                Deactivate(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Sleep(child.gameObject);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            running.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in running.Where(c => c.owner == (object)mb).ToList()) StopCoroutine(co);
        }

        static void Advance(Coroutine co)
        {
            co.waitFrame = -1;
            co.waitUntil = -1;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    LogException(e);
                    StopCoroutine(co);
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        StopCoroutine(co);
                        foreach (Coroutine w in co.waiters.ToList()) if (!w.done) Advance(w);
                        return;
                    }
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds wait:
                        // The wait counts this engine's time, which moves only by the deltaTime
                        // given to Step, not by the clock as in Unity; for example,
                        // WaitForSeconds(2) yielded at time 1 resumes in the first frame whose
                        // time reaches 3.
                        co.waitUntil = time + wait.seconds;
                        return;
                    case Coroutine other:
                        if (other.done) continue;
                        other.waiters.Add(co);
                        return;
                    case IEnumerator nested:
                        co.stack.Push(nested);
                        continue;
                    default:
                        co.waitFrame = frameCount + 1;
                        return;
                }
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj)
        {
            if (obj is null || obj.destroyed || destroyQueue.Contains(obj)) return;
            destroyQueue.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.isAsset) Sleep(go);
                DestroyTree(go);
                if (go.transform.parent is Transform p) p.children.Remove(go.transform);
                else RemoveRoot(go);
            }
            else if (obj is Component c)
            {
                Deactivate(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToList())
            {
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
        }

        // ---- frames ----

        /// <summary>True while something waits for a coming frame: a Start, a coroutine, a destruction or a scene load.</summary>
        public static bool Busy => FrameDue || running.Any(c => c.waitUntil >= 0);

        /// <summary>True while something waits for the very next frame.</summary>
        static bool FrameDue => startQueue.Count > 0 || destroyQueue.Count > 0 || sceneToLoad != null || running.Any(c => c.waitFrame >= 0);

        /// <summary>Simulated time at which the next timed coroutine is due, if any.</summary>
        public static float? NextTimedWait
        {
            get
            {
                var waits = running.Where(c => c.waitUntil >= 0).Select(c => c.waitUntil).ToList();
                return waits.Count == 0 ? null : waits.Min();
            }
        }

        /// <summary>Runs one frame of the given simulated length.</summary>
        public static void Step(float deltaTime)
        {
            // Step sends only Start and runs coroutines and end-of-frame work; no Update message
            // is sent, whereas Unity's frame calls Update on each active, enabled MonoBehaviour.
            frameCount++;
            time += deltaTime;
            foreach (Component c in startQueue.ToList())
            {
                startQueue.Remove(c);
                c.startQueued = false;
                if (c.destroyed || c.started || !((Behaviour)c).isActiveAndEnabled) continue;
                c.started = true;
                Send(c, "Start");
            }
            foreach (Coroutine co in running.ToList())
            {
                if (co.done) continue;
                if ((co.waitFrame >= 0 && frameCount >= co.waitFrame) || (co.waitUntil >= 0 && time >= co.waitUntil)) Advance(co);
            }
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
            if (sceneToLoad != null)
            {
                string name = sceneToLoad;
                sceneToLoad = null;
                foreach (GameObject root in sceneRoots.ToList()) DestroyNow(root);
                BuildScene(name);
            }
        }

        /// <summary>Runs frames until nothing waits, jumping over timed waits; at most maxFrames.</summary>
        public static int RunUntilIdle(int maxFrames = 3000)
        {
            int n = 0;
            while (Busy && n < maxFrames && !QuitRequested)
            {
                // Frames have a fixed length of a sixtieth of a second instead of Unity's measured
                // frame time.
                float dt = 1f / 60f;
                // When only timed waits remain, one frame jumps straight to the earliest. For
                // example, at time 0.5 with a wait due at 2.5 and nothing else pending, dt is 2.0;
                // a wait already due still gets the minimum 1/60.
                if (!FrameDue && NextTimedWait is float due) dt = Math.Max(due - time, dt);
                Step(dt);
                n++;
            }
            return n;
        }

        /// <summary>Runs frames for the given simulated time.</summary>
        public static void Wait(float seconds)
        {
            float end = time + seconds;
            while (time < end && !QuitRequested) Step(Math.Min(1f / 60f, end - time));
        }

        // ---- scenes ----

        internal static void RequestScene(string name) => sceneToLoad = name;

        /// <summary>Builds a registered scene now, then wakes every active object before any Start.</summary>
        public static void BuildScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            suspended++;
            try { build(); }
            finally { suspended--; }
            foreach (GameObject root in sceneRoots.ToList()) Awaken(root);
        }

        // ---- objects ----

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            suspended++;
            GameObject copy;
            try
            {
                copy = CloneTree(source, map, pairs);
                copy.name = source.name + "(Clone)";
                foreach (var (from, to) in pairs) Serialization.CopyFields(from, to, map);
                if (parent != null) copy.transform.SetParent(parent, false);
            }
            finally { suspended--; }
            if (suspended == 0 && !copy.isAsset) Awaken(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { layer = source.layer };
            go.activeSelfValue = source.activeSelfValue;
            map[source] = go;
            foreach (Component c in source.components)
            {
                if (c.destroyed) continue;
                Component made;
                if (c is Transform)
                {
                    if (c is RectTransform) go.AddComponent<RectTransform>();
                    made = go.transform;
                }
                else
                {
                    made = (Component)Activator.CreateInstance(c.GetType(), true);
                    made.Attach(go);
                    go.components.Add(made);
                }
                map[c] = made;
                pairs.Add((c, made));
            }
            foreach (Transform child in source.transform.children)
                if (!child.destroyed) go.transform.AddChildRaw(CloneTree(child.gameObject, map, pairs).transform);
            return go;
        }

        internal static GameObject FindActive(string name)
        {
            if (name.Contains('/'))
            {
                string[] parts = name.TrimStart('/').Split('/', 2);
                GameObject root = sceneRoots.FirstOrDefault(r => r.name == parts[0] && r.activeInHierarchy);
                Transform t = parts.Length == 1 ? root?.transform : root?.transform.Find(parts[1]);
                return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
            }
            return sceneRoots.Select(r => FindIn(r, name)).FirstOrDefault(g => g != null);
        }

        static GameObject FindIn(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            return go.transform.children.Select(c => FindIn(c.gameObject, name)).FirstOrDefault(g => g != null);
        }
    }
}
