// Stand-in for the engine (UnityEngine): the frame loop, coroutines, Invoke, Destroy at frame end, and Time.
// EngineLoop is not part of the real engine: it is the stand-in's driver, which the start and the tests call.
//   Step()        runs one frame: pending loads, input, Start, the fixed step (FixedUpdate, then the physics step:
//                 rigidbodies move, stopping at solid colliders, trigger enter/stay/exit; then WaitForFixedUpdate),
//                 Update, Invoke, coroutines, the animators' clip events, LateUpdate, WaitForEndOfFrame, FrameEnd,
//                 then the objects destroyed this frame.
//   RunFrames(n)  Step n times;  RunSeconds(s)  Step until s seconds (unscaled) of loop time have passed.
//   The loop clock advances 1/60 s a frame (Time.deltaTime, and Time.fixedDeltaTime, so one FixedUpdate a frame).
//   Reset()       destroys every object and clears the engine's static state (for tests); FrameEnd handlers stay.
//   ResetDone     raised at the end of Reset, so that other stand-ins clear their own state with the engine's.
//   FrameEnd      raised each frame after LateUpdate (the Mirror stand-in checks SyncVar hooks there).
//   QuitRequested set by Application.Quit.
// Input.Press/Release/SetAxis take effect at the start of the next Step; key-down/up states last that one frame.
// AddComponent on an active object calls Awake and OnEnable at once (create the object inactive, fill its fields,
// then SetActive(true) to have them set before Awake).
// Messages (Awake, OnEnable, Start, Update, ...) are called by name through reflection, public or not;
// a message with an argument (OnTriggerEnter(Collider)) takes the method with that one parameter, else the parameterless one.
// An exception thrown by game code is logged to standard error and the loop goes on, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static event Action FrameEnd;
        public static event Action ResetDone;
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> _objects = new List<GameObject>();
        static readonly List<Component> _live = new List<Component>();
        static readonly List<Component> _pendingStart = new List<Component>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at, float rate)> _invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object obj, float at)> _toDestroy = new List<(Object, float)>();
        internal static readonly List<Action> _nextFrame = new List<Action>();
        internal static int Phase;   // 0 start, 1 fixed, 2 update, 3 coroutines, 4 late, 5 end of frame, 6 after frame
        static double _fixedAcc;

        public static void Step()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = Time.Step;
            Time.deltaTime = Time.Step * Time.timeScale;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.timeAsDouble += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Phase = 0;
            var next = _nextFrame.ToArray(); _nextFrame.Clear();
            foreach (var a in next) Safe(a);
            Input.BeginFrame();
            RunStarts();
            Phase = 1;
            // There is no cap on the number of fixed steps per frame, unlike the engine's
            // Time.maximumDeltaTime. With timeScale 2, for example, each frame adds 2/60 s to the
            // accumulator, so FixedUpdate and the physics step run twice that frame.
            for (_fixedAcc += Time.deltaTime; _fixedAcc >= Time.fixedDeltaTime - 1e-6; _fixedAcc -= Time.fixedDeltaTime)
            {
                float dt = Time.deltaTime; Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                RunCoroutines(c => c._wait is WaitForFixedUpdate);
                Time.deltaTime = dt;
            }
            Phase = 2;
            Broadcast("Update");
            Phase = 3;
            RunInvokes();
            RunCoroutines(Ready);
            // The engine's animation update (the animators' clip events) comes after the coroutines, before LateUpdate.
            foreach (var a in _live.OfType<Animator>().ToArray()) if (a._running && a._started && !a._destroyed) Safe(a.UpdateAnimation);
            Phase = 4;
            Broadcast("LateUpdate");
            Phase = 5;
            RunCoroutines(c => c._wait is WaitForEndOfFrame);
            Phase = 6;
            Safe(() => FrameEnd?.Invoke());
            var due = _toDestroy.Where(d => d.at <= Time.time + 1e-5f).ToList();
            _toDestroy.RemoveAll(d => d.at <= Time.time + 1e-5f);
            foreach (var d in due) DestroyNow(d.obj);
            Input.EndFrame();
        }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) Step(); }
        public static void RunSeconds(float s) { float end = Time.unscaledTime + s; while (Time.unscaledTime < end - 1e-5f) Step(); }

        public static void Reset()
        {
            foreach (var g in _objects.Where(g => g.transform._parent is null).ToList()) DestroyNow(g);
            _objects.Clear(); _live.Clear(); _pendingStart.Clear(); _coroutines.Clear(); _invokes.Clear(); _toDestroy.Clear(); _nextFrame.Clear();
            _fixedAcc = 0; Phase = 0; QuitRequested = false;
            Time.Reset(); Input.Reset(); PlayerPrefs.DeleteAll(); Resources.Clear(); SceneManager.Reset(); Random.Reset(); LayerMask.Reset(); Physics.Reset();
            ResetDone?.Invoke();
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        // ---- messages by name ----
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name)
        {
            lock (_methods)
            {
                if (_methods.TryGetValue((type, name), out var m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
                return _methods[(type, name)] = m;
            }
        }
        static readonly Dictionary<(Type, string, Type), MethodInfo> _methods1 = new Dictionary<(Type, string, Type), MethodInfo>();
        internal static MethodInfo FindMethod(Type type, string name, Type parameter)
        {
            lock (_methods1)
            {
                if (_methods1.TryGetValue((type, name, parameter), out var m)) return m;
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == parameter);
                return _methods1[(type, name, parameter)] = m;
            }
        }
        internal static void Message<T>(object target, string name, T arg)
        {
            var m = FindMethod(target.GetType(), name, typeof(T));
            if (m == null) { Message(target, name); return; }
            Safe(() =>
            {
                var r = m.Invoke(target, new object[] { arg });
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, null);
            });
        }
        internal static void Message(object target, string name)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return;
            Safe(() =>
            {
                var r = m.Invoke(target, null);
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e, null);
            });
        }

        static void Broadcast(string name)
        {
            foreach (var c in _live.ToArray())
                if (c._running && c._started && !c._destroyed) Message(c, name);
        }

        // ---- lifecycle ----
        internal static void Awaken(Component c)
        {
            if (!c._awoken) { c._awoken = true; Message(c, "Awake"); }
            if (c.IsEnabled && !c._destroyed && c._go.activeInHierarchy) Enable(c);
        }
        internal static void Enable(Component c)
        {
            if (c._running) return;
            c._running = true;
            _live.Add(c);
            if (!c._started && !_pendingStart.Contains(c)) _pendingStart.Add(c);
            Message(c, "OnEnable");
        }
        internal static void Disable(Component c)
        {
            if (!c._running) return;
            c._running = false;
            _live.Remove(c);
            Message(c, "OnDisable");
        }
        internal static void Activate(GameObject go)
        {
            foreach (var c in go._components.ToArray())
                if (!c._destroyed && c._go == go && go.activeInHierarchy) Awaken(c);
            foreach (var ch in go.transform._children.ToArray())
                if (ch._go._activeSelf && ch._go.activeInHierarchy) Activate(ch._go);
        }
        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go._components.ToArray()) Disable(c);
            StopCoroutines(null, c => c._owner._go == go);
            foreach (var ch in go.transform._children.ToArray()) if (ch._go._activeSelf) Deactivate(ch._go);
        }
        static void RunStarts()
        {
            while (_pendingStart.Count > 0)
            {
                var batch = _pendingStart.ToArray(); _pendingStart.Clear();
                foreach (var c in batch)
                    if (c._running && !c._started && !c._destroyed) { c._started = true; Message(c, "Start"); }
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (obj is null) return;
            _toDestroy.Add((obj, Time.time + t));
        }
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var ch in go.transform._children.ToArray()) DestroyNow(ch._go);
                foreach (var c in go._components.ToArray()) { Disable(c); StopCoroutines(null, k => k._owner == c); }
                foreach (var c in go._components.ToArray()) if (c._awoken) Message(c, "OnDestroy");
                var t = go.transform;
                t._parent?._children.RemoveAll(x => ReferenceEquals(x, t));
                _invokes.RemoveAll(i => ReferenceEquals(i.owner._go, go));
                _objects.RemoveAll(x => ReferenceEquals(x, go));
                foreach (var c in go._components) c._destroyed = true;
                go._destroyed = true;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                Disable(c);
                StopCoroutines(null, k => k._owner == c);
                _invokes.RemoveAll(i => ReferenceEquals(i.owner, c));
                if (c._awoken) Message(c, "OnDestroy");
                c._go?._components.Remove(c);
                c._destroyed = true;
            }
            else { Message(obj, "OnDisable"); Message(obj, "OnDestroy"); obj._destroyed = true; }
        }

        internal static IEnumerable<Object> FindAll(Type type, bool inactive)
        {
            var gos = _objects.Where(g => inactive || g.activeInHierarchy).ToList();
            return type == typeof(GameObject) ? gos : gos.SelectMany(g => g.Own(type)).Cast<Object>().ToList();
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) => _invokes.Add((owner, method, Time.time + time, rate));
        static void RunInvokes()
        {
            foreach (var inv in _invokes.ToArray())
            {
                int at = _invokes.FindIndex(i => ReferenceEquals(i.owner, inv.owner) && i.method == inv.method && i.at == inv.at);
                if (inv.at > Time.time + 1e-5f || at < 0) continue;
                _invokes.RemoveAt(at);
                if (inv.rate >= 0f) _invokes.Add((inv.owner, inv.method, inv.at + Math.Max(inv.rate, Time.Step), inv.rate));
                if (inv.owner) Message(inv.owner, inv.method);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner._go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { _owner = owner, _root = routine, _method = method };
            co._stack.Push(routine);
            _coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in _coroutines.Where(c => (owner is null || c._owner == owner) && which(c)).ToList()) Finish(c);
        }
        static void Finish(Coroutine c) { c._done = true; _coroutines.Remove(c); }

        static bool Ready(Coroutine c)
        {
            switch (c._wait)
            {
                case WaitForSeconds w: return c._frame < Time.frameCount && Time.time >= c._since + w._seconds - 1e-5f;
                case WaitForEndOfFrame _: case WaitForFixedUpdate _: return false;
                case Coroutine o: return o._done && (c._frame < Time.frameCount || c._phase < 3);
                case AsyncOperation a: return a.isDone && (c._frame < Time.frameCount || c._phase < 3);
                default: return c._frame < Time.frameCount;
            }
        }
        static void RunCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (c._done) continue;
                if (!c._owner || !c._owner._go.activeInHierarchy) { Finish(c); continue; }
                if (c._frame == Time.frameCount && c._phase == Phase) continue;
                if (ready(c)) Advance(c);
            }
        }
        static void Advance(Coroutine co)
        {
            while (!co._done)
            {
                var top = co._stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!more)
                {
                    co._stack.Pop();
                    if (co._stack.Count == 0)
                    {
                        Finish(co);
                        foreach (var w in _coroutines.Where(w => w._wait == co).ToList()) if (w._owner && w._owner._go.activeInHierarchy) Advance(w);
                        return;
                    }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested) { co._stack.Push(nested); continue; }
                co._wait = y; co._frame = Time.frameCount; co._phase = Phase; co._since = Time.time;
                return;
            }
        }
    }

    public static class Time
    {
        internal const float Step = 1f / 60f;
        public static float deltaTime { get; internal set; } = Step;
        public static float unscaledDeltaTime { get; internal set; } = Step;
        /// <summary>
        /// The engine's default fixed step is 0.02 s. Here it starts at the frame step of 1/60 s,
        /// and Reset sets it back to that.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = Step;
        public static float timeScale { get; set; } = 1f;
        public static double timeAsDouble { get; internal set; }
        public static float time => (float)timeAsDouble;
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// This is the simulated loop clock, not wall-clock time as in the engine.
        /// WaitForSecondsRealtime therefore counts frames of 1/60 s, however long a Step really
        /// takes.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = fixedDeltaTime = Step; timeScale = 1f;
            timeAsDouble = 0; unscaledTime = 0; timeSinceLevelLoad = 0; frameCount = 0;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _root;
        internal string _method;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal object _wait;
        internal int _frame, _phase;
        internal float _since;
        internal bool _done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float _until = -1f;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (_until < 0f) _until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < _until - 1e-5f) return true;
                _until = -1f;
                return false;
            }
        }
    }
}
