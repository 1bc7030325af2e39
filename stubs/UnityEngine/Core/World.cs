// Stand-in for Unity's runtime: the one static world of loaded objects, the message lifecycle
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplication*), deferred
// destroys, coroutines and the SynchronizationContext that await continuations run on.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> SceneRoots = new List<GameObject>();
        internal static readonly List<GameObject> DdolRoots = new List<GameObject>();
        static readonly List<MonoBehaviour> _pendingStarts = new List<MonoBehaviour>();
        static readonly List<(Object obj, float at)> _pendingDestroys = new List<(Object, float)>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly LoopContext Context = new LoopContext();

        // ---------- roots and traversal ----------
        internal static List<GameObject> RootsOf(GameObject go) => DdolRoots.Contains(go) ? DdolRoots : SceneRoots;
        internal static void AddRoot(GameObject go) { if (!go._isAsset && !SceneRoots.Contains(go) && !DdolRoots.Contains(go)) SceneRoots.Add(go); }
        internal static void RemoveRoot(GameObject go) { SceneRoots.Remove(go); DdolRoots.Remove(go); }

        internal static void MarkDontDestroy(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            if (SceneRoots.Remove(go)) DdolRoots.Add(go);
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (var c in go._transform._children.ToList())
                foreach (var d in Tree(c.gameObject)) yield return d;
        }

        internal static List<GameObject> AllLive() =>
            SceneRoots.Concat(DdolRoots).ToList().SelectMany(Tree).Where(g => g.IsLive).ToList();

        internal static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (var go in AllLive().Where(g => g.activeInHierarchy))
            {
                if (go is T g) { yield return g; continue; }
                foreach (var c in go._components.OfType<T>().ToList()) if (!c._destroyed) yield return c;
            }
        }

        internal static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go._activeSelf) return;
            foreach (var c in go._components) if (!c._destroyed && c is T t) list.Add(t);
            foreach (var child in go._transform._children) Collect(child.gameObject, includeInactive, list);
        }

        /// <summary>GameObject.Find: a plain name anywhere, or a path "a/b/c" from a root; active objects only.</summary>
        internal static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var active = AllLive().Where(g => g.activeInHierarchy).ToList();
            if (!name.Contains('/')) return active.FirstOrDefault(g => g.name == name);
            var parts = name.Trim('/').Split('/');
            foreach (var go in active.Where(g => g.name == parts[^1]))
            {
                var t = go.transform;
                int i = parts.Length - 1;
                while (i > 0 && t.parent != null && t.parent.name == parts[i - 1]) { t = t.parent; i--; }
                if (i == 0 && (t.parent == null || !name.StartsWith("/"))) return go;
            }
            return null;
        }

        // ---------- messages ----------
        static MethodInfo Message(Type type, string name)
        {
            if (_messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name);
            return _messages[(type, name)] = m;
        }

        internal static bool HasMessage(Component c, string name) => Message(c.GetType(), name) != null;

        internal static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            var m = Message(mb.GetType(), name);
            if (m == null) return;
            var ps = m.GetParameters();
            if (ps.Length != args.Length) { if (ps.Length != 0) return; args = Array.Empty<object>(); }
            try { m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, mb); }
        }

        // ---------- activation ----------
        internal static void ActivationChanged(GameObject go, bool wasLiveActive)
        {
            bool now = go.IsLiveActive;
            if (!wasLiveActive && now) Activate(go);
            else if (wasLiveActive && !now) Deactivate(go);
        }

        internal static void Activate(GameObject go)
        {
            foreach (var c in go._components.ToList())
                if (c is MonoBehaviour mb && !mb._destroyed && go.IsLiveActive) EnableBehaviour(mb);
            foreach (var child in go._transform._children.ToList())
                if (child.gameObject.IsLiveActive) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go._components.ToList())
                if (c is MonoBehaviour mb) DisableBehaviour(mb);
            foreach (var child in go._transform._children.ToList()) Deactivate(child.gameObject);
        }

        internal static void EnableBehaviour(MonoBehaviour mb)
        {
            if (!mb._awoken) { mb._awoken = true; Send(mb, "Awake"); }
            if (!mb.enabled || mb._destroyed || !mb.gameObject.IsLiveActive || mb._onEnableCalled) return;
            mb._onEnableCalled = true;
            Send(mb, "OnEnable");
            if (!mb._started && !mb._startQueued) { mb._startQueued = true; _pendingStarts.Add(mb); }
        }

        internal static void DisableBehaviour(MonoBehaviour mb)
        {
            if (!mb._onEnableCalled) return;
            mb._onEnableCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is not MonoBehaviour mb || !mb.gameObject.IsLiveActive) return;
            if (mb.enabled) EnableBehaviour(mb); else DisableBehaviour(mb);
        }

        // ---------- destroy ----------
        internal static void ScheduleDestroy(Object obj, float t) => _pendingDestroys.Add((obj, Time.time + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                if (go.IsLiveActive) Deactivate(go);
                var all = Tree(go).ToList();
                foreach (var g in all)
                    foreach (var c in g._components.ToList())
                        if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed) Send(mb, "OnDestroy");
                foreach (var g in all)
                {
                    g._destroyed = true;
                    foreach (var c in g._components) { c._destroyed = true; (c as MonoBehaviour)?.CancelDestroyToken(); }
                }
                var p = go._transform._parent;
                if (p != null) p._children.Remove(go._transform); else RemoveRoot(go);
            }
            else if (obj is Component c && c is not Transform)
            {
                if (c is MonoBehaviour mb)
                {
                    DisableBehaviour(mb);
                    if (mb._awoken) Send(mb, "OnDestroy");
                    mb.CancelDestroyToken();
                }
                c._destroyed = true;
                c.gameObject._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        static void RunDestroys()
        {
            var due = _pendingDestroys.Where(d => d.at <= Time.time).ToList();
            _pendingDestroys.RemoveAll(d => d.at <= Time.time);
            foreach (var d in due) DestroyNow(d.obj);
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { Owner = owner, Routine = routine, Frame = Time.frameCount };
            if (Step(co)) _coroutines.Add(co);
            return co;
        }

        static bool Step(Coroutine co)
        {
            // Each step waits exactly one frame because the yielded value is never read, so
            // WaitForSeconds, WaitUntil or a nested coroutine don't delay the routine as they do
            // in Unity.
            try { return co.Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e, co.Owner); return false; }
        }

        static void RunCoroutines()
        {
            foreach (var co in _coroutines.ToList())
            {
                if (co.Frame == Time.frameCount) continue;
                co.Frame = Time.frameCount;
                if (co.Owner == null || !co.Owner.gameObject.activeInHierarchy || !Step(co)) _coroutines.Remove(co);
            }
        }

        // ---------- the frame ----------
        static List<MonoBehaviour> Behaviours() =>
            AllLive().Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<MonoBehaviour>().ToList()).ToList();

        static void Broadcast(string message, bool startedOnly, params object[] args)
        {
            foreach (var mb in Behaviours())
                if (!mb._destroyed && mb.isActiveAndEnabled && (!startedOnly || mb._started)) Send(mb, message, args);
        }

        internal static void BroadcastAll(string message, params object[] args)
        {
            foreach (var mb in AllLive().SelectMany(g => g._components.OfType<MonoBehaviour>().ToList()))
                if (!mb._destroyed && mb._awoken) Send(mb, message, args);
        }

        static void RunStarts()
        {
            while (_pendingStarts.Count > 0)
            {
                var batch = _pendingStarts.ToList();
                _pendingStarts.Clear();
                foreach (var mb in batch)
                {
                    mb._startQueued = false;
                    if (mb._destroyed || mb._started || !mb.isActiveAndEnabled || !mb.gameObject.IsLive) continue;
                    mb._started = true;
                    Send(mb, "Start");
                }
                Context.Drain();
            }
        }

        internal static event Action TimersPhase, TweenPhase, ResetHooks;

        internal static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            Time.Advance();
            Input.NextFrame();
            Context.Drain();
            RunStarts();
            Broadcast("Update", true);
            Context.Drain();
            TimersPhase?.Invoke();
            Context.Drain();
            RunCoroutines();
            Context.Drain();
            TweenPhase?.Invoke();
            Context.Drain();
            Broadcast("LateUpdate", true);
            Context.Drain();
            // Triggers are checked after LateUpdate here, whereas in Unity the physics step and
            // its trigger messages come in the fixed-update part of the frame, before Update.
            Triggers.Check();
            Context.Drain();
            RunDestroys();
            SceneManagement.SceneManager.SwitchIfAsked();
            Context.Drain();
            if (Application._quitRequested && !Application._quitSent)
            {
                Application._quitSent = true;
                // Only OnApplicationQuit is sent and every object stays loaded; in Unity the
                // application then closes, so OnDisable and OnDestroy follow as objects are
                // unloaded.
                BroadcastAll("OnApplicationQuit");
            }
        }

        internal static void Reset()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            foreach (var go in SceneRoots.Concat(DdolRoots).ToList()) DestroyNow(go);
            SceneRoots.Clear();
            DdolRoots.Clear();
            _pendingStarts.Clear();
            _pendingDestroys.Clear();
            _coroutines.Clear();
            Context.Clear();
            ResetHooks?.Invoke();
            Triggers.Reset();
            Time.Reset();
            Input.Reset();
            Random.Reset();
            Application._quitRequested = Application._quitSent = false;
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Reload();
        }
    }

    /// <summary>Runs await continuations on the frame loop: posts are queued and the frame drains them.</summary>
    internal sealed class LoopContext : SynchronizationContext
    {
        readonly ConcurrentQueue<(SendOrPostCallback, object)> _queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
        public override void Post(SendOrPostCallback d, object state) => _queue.Enqueue((d, state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public override SynchronizationContext CreateCopy() => this;
        internal void Clear() { while (_queue.TryDequeue(out _)) { } }
        internal void Drain()
        {
            for (int n = 0; n < 100000 && _queue.TryDequeue(out var w); n++)
            {
                try { w.Item1(w.Item2); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    /// <summary>The host's handle on the loop: the Player and the tests drive frames through it.</summary>
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 60f;
        public static void Frame() => World.Frame();
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) World.Frame();
        }
        public static bool QuitRequested => Application._quitRequested;
        /// <summary>Resets, then calls the game's [RuntimeInitializeOnLoadMethod] methods, as Unity does at start.</summary>
        public static void Boot(Assembly game)
        {
            World.Reset();
            // Every marked method runs here, all at once, with no regard for the attribute's load
            // type, whereas Unity runs them at the points set by RuntimeInitializeLoadType, such
            // as before or after the first scene loads.
            foreach (var m in game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute))))
                m.Invoke(null, null);
            World.Context.Drain();
        }
    }
}
