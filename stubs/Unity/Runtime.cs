// Stand-in for the Unity player loop: frames at a fixed step, messages, coroutines, delayed destroy and scene loads.
// The host registers one builder per scene name and steps the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Runtime
    {
        internal static readonly List<GameObject> AllObjects = new List<GameObject>();
        static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static string pendingScene;
        static AsyncOperation pendingOperation;

        public static bool Loading { get; private set; }
        public static float FixedStep = 0.02f;
        public static string CurrentScene = "";
        public static bool QuitRequested;
        public static int Frame;

        public static IEnumerable<GameObject> Objects { get { return AllObjects.Where(o => !o.destroyed); } }
        public static IEnumerable<GameObject> Roots { get { return Objects.Where(o => o.transform.parent == null); } }

        public static void RegisterScene(string name, Action builder)
        {
            sceneBuilders[name] = builder;
            if (!sceneOrder.Contains(name)) sceneOrder.Add(name);
        }

        /// Destroys every object but the assets (HideFlags.DontSave) and forgets scenes, time and quit state (a fresh player).
        public static void Reset()
        {
            foreach (GameObject go in AllObjects.ToArray()) if (go.transform.root.gameObject.hideFlags != HideFlags.DontSave) DestroyNow(go, false);
            AllObjects.RemoveAll(o => o.destroyed);
            destroyQueue.Clear();
            pendingScene = null;
            pendingOperation = null;
            CurrentScene = "";
            QuitRequested = false;
            Frame = 0;
            Time.time = 0f;
            Time.deltaTime = FixedStep;
        }

        public static void BeginLoad() { Loading = true; }
        public static void EndLoad()
        {
            Loading = false;
            foreach (GameObject go in Roots.ToArray()) if (!go.awakened) Awaken(go);
        }

        internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
        internal static string SceneName(int index) { return sceneOrder[index]; }

        internal static AsyncOperation RequestScene(string name)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            pendingScene = name;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        /// Loads a scene now: destroys the objects not kept on load and runs the scene's builder.
        public static void LoadSceneNow(string name)
        {
            foreach (GameObject go in Roots.ToArray()) if (!go.keepOnLoad) DestroyNow(go);
            CurrentScene = name;
            BeginLoad();
            try { sceneBuilders[name](); }
            finally { EndLoad(); }
        }

        /// Runs one frame: Start, Update, coroutines, end of frame, destroys, scene change.
        public static void Step()
        {
            Frame++;
            Time.deltaTime = FixedStep;
            // Every frame advances time by exactly FixedStep. In Unity, deltaTime follows the real
            // frame time. Step also sends no FixedUpdate.
            Time.time += FixedStep;
            foreach (Behaviour b in LiveBehaviours()) if (!b.started && b.awoken && b.enabled && b.gameObject.activeInHierarchy) StartBehaviour(b);
            foreach (Behaviour b in LiveBehaviours()) if (b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Invoke(b, "Update", null, false);
            RunCoroutines(false);
            Triggers2D();
            Triggers3D();
            foreach (Behaviour b in LiveBehaviours()) if (b.started && b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Invoke(b, "LateUpdate", null, false);
            RunCoroutines(true);
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.Key <= Time.time + 1e-4f)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Value);
                }
            }
            AllObjects.RemoveAll(o => o.destroyed);
            // A requested scene replaces the current one in a single step at the end of this same
            // Step. No frames are spent loading, as they are in Unity's asynchronous load.
            if (pendingScene != null && (pendingOperation == null || pendingOperation.allowSceneActivation))
            {
                string scene = pendingScene;
                AsyncOperation op = pendingOperation;
                pendingScene = null;
                pendingOperation = null;
                LoadSceneNow(scene);
                if (op != null) op.done = true;
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FixedStep);
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> contacts2D = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        /// Sends OnTriggerEnter2D(other) to both objects when two enabled 2D colliders of active objects start to overlap.
        static void Triggers2D()
        {
            var live = LiveBehaviours().OfType<Collider2D>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            var liveSet = new HashSet<Collider2D>(live);
            contacts2D.RemoveWhere(p => !liveSet.Contains(p.Key) || !liveSet.Contains(p.Value) || !p.Key.Overlaps(p.Value));
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if (live[i].gameObject != live[j].gameObject && live[i].Overlaps(live[j]) && contacts2D.Add(new KeyValuePair<Collider2D, Collider2D>(live[i], live[j])))
                    {
                        // Only OnTriggerEnter2D is ever sent from here. Unity also sends
                        // OnTriggerStay2D while the colliders keep overlapping and OnTriggerExit2D
                        // when they part.
                        live[i].gameObject.SendMessage("OnTriggerEnter2D", live[j], SendMessageOptions.DontRequireReceiver);
                        live[j].gameObject.SendMessage("OnTriggerEnter2D", live[i], SendMessageOptions.DontRequireReceiver);
                    }
        }

        static readonly HashSet<KeyValuePair<Collider, Collider>> contacts3D = new HashSet<KeyValuePair<Collider, Collider>>();

        /// Sends OnTriggerEnter(other) / OnTriggerExit(other) to an object with such a receiver when one of its enabled colliders
        /// starts / stops touching another one of an active object (one's position inside the other's box).
        static void Triggers3D()
        {
            var live = new HashSet<Collider>(AllObjects.Where(go => !go.destroyed && go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled));
            var receivers = live.Where(c => c.gameObject.components.Any(b => b is Behaviour && (FindMethod(b.GetType(), "OnTriggerEnter", 1) != null || FindMethod(b.GetType(), "OnTriggerExit", 1) != null))).ToList();
            // Touching means one collider's position lies inside the other collider, not that
            // their volumes overlap as in Unity's physics. Two large colliders that cross but hold
            // neither centre never trigger here. No OnTriggerStay is sent at any point.
            Func<Collider, Collider, bool> touch = (a, b) => a.Contains(b.transform.position) || b.Contains(a.transform.position);
            foreach (var pair in contacts3D.ToList())
            {
                bool alive = live.Contains(pair.Key) && live.Contains(pair.Value);
                if (alive && touch(pair.Key, pair.Value)) continue;
                contacts3D.Remove(pair);
                if (alive) pair.Key.gameObject.SendMessage("OnTriggerExit", pair.Value, SendMessageOptions.DontRequireReceiver);
            }
            foreach (Collider a in receivers)
                foreach (Collider b in live)
                    if (a.gameObject != b.gameObject && touch(a, b) && contacts3D.Add(new KeyValuePair<Collider, Collider>(a, b)))
                        a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
        }

        static List<Behaviour> LiveBehaviours()
        {
            var list = new List<Behaviour>();
            foreach (GameObject go in AllObjects.ToArray())
                if (!go.destroyed) foreach (Component c in go.components) if (c is Behaviour b && !b.destroyed) list.Add(b);
            return list;
        }

        static void StartBehaviour(Behaviour b)
        {
            b.started = true;
            MethodInfo m = FindMethod(b.GetType(), "Start", 0);
            if (m == null) return;
            try
            {
                object r = m.Invoke(b, null);
                if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Behaviour b in LiveBehaviours())
            {
                if (!(b is MonoBehaviour mb)) continue;
                foreach (Coroutine co in mb.coroutines.ToArray())
                {
                    if (co.finished || co.endOfFrame != endOfFrame) continue;
                    if (co.startedFrame == Frame && !endOfFrame) continue;
                    if (co.Waiting()) continue;
                    co.Step();
                }
            }
        }

        internal static void Awaken(GameObject go)
        {
            go.awakened = true;
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) AwakeComponent(c);
            foreach (Transform child in go.transform.children.ToArray()) Awaken(child.gameObject);
        }

        internal static void AwakeComponent(Component c)
        {
            if (!(c is Behaviour b) || b.awoken || b.destroyed) return;
            b.awoken = true;
            Invoke(b, "Awake", null, false);
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Invoke(b, "OnEnable", null, false);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (active && !go.awakened && !Loading) { Awaken(go); return; }
            if (!go.awakened) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Behaviour b) || b.destroyed) continue;
                if (active)
                {
                    if (!b.awoken) AwakeComponent(b);
                    else if (b.enabled) Invoke(b, "OnEnable", null, false);
                }
                else if (b.awoken)
                {
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    if (b.enabled) Invoke(b, "OnDisable", null, false);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (!child.gameObject.activeSelf) continue;
                if (active && !child.gameObject.awakened) Awaken(child.gameObject);
                else ActiveChanged(child.gameObject, active);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
        }

        internal static void DestroyNow(Object obj, bool messages = true)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject, messages);
                foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c, messages);
                go.destroyed = true;
                go.transform.destroyed = true;
                if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
            }
            else if (obj is Transform)
            {
                DestroyNow(((Transform)obj).gameObject, messages);
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.awoken && messages)
                {
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    if (b.enabled && b.gameObject.activeInHierarchy) Invoke(b, "OnDisable", null, false);
                    Invoke(b, "OnDestroy", null, false);
                }
                c.destroyed = true;
                if (c.gameObject != null && !(c is Transform)) c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (!methods.TryGetValue((type, name, args), out MethodInfo found))
                methods[(type, name, args)] = found = LookUpMethod(type, name, args);
            return found;
        }

        static MethodInfo LookUpMethod(Type t, string name, int args)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                if (m != null) return m;
            }
            return null;
        }

        /// Calls the most-derived method of that name, with the value when it takes one argument.
        internal static bool Invoke(object target, string name, object value, bool allowArgument)
        {
            MethodInfo m = allowArgument ? FindMethod(target.GetType(), name, 1) : null;
            object[] args = null;
            if (m != null) args = new[] { value };
            else m = FindMethod(target.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb && name != "Start") mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
            return true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly IEnumerator root;
        internal string methodName;
        internal bool finished;
        internal bool endOfFrame;
        internal int startedFrame;
        object waitFor;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            this.owner = owner;
            root = routine;
            methodName = name;
            startedFrame = Runtime.Frame;
            stack.Push(routine);
        }

        internal void Stop()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }

        internal bool Waiting()
        {
            if (waitFor is WaitForSeconds) return Time.time + 1e-4f < resumeAt;
            if (waitFor is Coroutine c) return !c.finished;
            if (waitFor is AsyncOperation op) return !op.isDone;
            if (waitFor is CustomYieldInstruction cy) return cy.keepWaiting;
            // A WaitForFixedUpdate, like a null yield, simply resumes in the next frame's
            // coroutine pass, because this loop has no fixed-update phase.
            return false;
        }

        internal void Step()
        {
            waitFor = null;
            endOfFrame = false;
            while (!finished)
            {
                if (stack.Count == 0) { Stop(); return; }
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Stop();
                    return;
                }
                if (finished) return;
                if (!moved) { stack.Pop(); continue; }
                object cur = top.Current;
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                if (cur is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (cur is WaitForEndOfFrame) endOfFrame = true;
                waitFor = cur;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool allowSceneActivation = true;
        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress is fixed at 0.9 until the load is done. In Unity it rises from 0 while the
        /// scene loads.
        /// </summary>
        public float progress { get { return done ? 1f : 0.9f; } }
    }
}
