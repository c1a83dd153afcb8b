// Stand-in for the Unity engine: the player loop. The host (the Player) runs it:
//   PlayerLoop.RunFrame()                 one frame of PlayerLoop.FrameStep simulated seconds
//   PlayerLoop.RunFrames(n)               n frames
//   PlayerLoop.RunUntilIdle(maxSeconds)   frames until nothing is pending (coroutines, invokes, destroys,
//                                         scene loads, web requests, PlayerLoop.BusyChecks) or maxSeconds passed
// A request in flight takes no game time: a frame waits for its reply (at most ReplyWait real seconds).
// A frame: time advances, pending scene load, Start, FixedUpdate (every Time.fixedDeltaTime), Update,
// invokes, coroutines, LateUpdate, end-of-frame coroutines, destroys.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public static float FrameStep = 1f / 30f;
        const float ReplyWait = 60f;
        /// <summary>Other stand-ins (plug-ins) report here while they have work pending.</summary>
        public static readonly List<Func<bool>> BusyChecks = new List<Func<bool>>();

        static readonly List<Component> _live = new List<Component>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float at)> _destroys = new List<(Object, float)>();
        internal static readonly List<Func<bool>> Pending = new List<Func<bool>>();
        internal static Action BeforeFrame;
        static float _fixedAccumulator;

        class InvokeEntry { public MonoBehaviour Owner; public string Method; public float At; public float Repeat; }

        public static void RunFrames(int n) { for (int i = 0; i < n; i++) RunFrame(); }

        public static void RunUntilIdle(float maxSeconds)
        {
            float end = Time.realtimeSinceStartup + maxSeconds;
            do RunFrame();
            while (!IsIdle && Time.realtimeSinceStartup < end);
        }

        public static bool IsIdle
        {
            get
            {
                if (_coroutines.Count > 0 || _invokes.Count > 0 || _destroys.Count > 0) return false;
                foreach (var p in Pending) if (p()) return false;
                foreach (var p in BusyChecks) if (p()) return false;
                return true;
            }
        }

        public static void RunFrame()
        {
            Time.Advance(FrameStep);
            Networking.UnityWebRequest.WaitForAny(ReplyWait);
            BeforeFrame?.Invoke();

            foreach (var c in _live.ToArray())
                if (c is MonoBehaviour mb && !mb._started && mb.isActiveAndEnabled && !mb._destroyed)
                {
                    mb._started = true;
                    Messages.Call(mb, "Start", null);
                }
            for (_fixedAccumulator += Time.deltaTime; _fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0; _fixedAccumulator -= Time.fixedDeltaTime)
                CallAll("FixedUpdate");
            CallAll("Update");

            foreach (var inv in _invokes.ToArray())
            {
                if (!inv.Owner) { _invokes.Remove(inv); continue; }
                if (Time.time < inv.At) continue;
                if (inv.Repeat < 0) _invokes.Remove(inv);
                else inv.At += Math.Max(inv.Repeat, 0.0001f);
                Messages.Call(inv.Owner, inv.Method, null, true);
            }

            foreach (var co in _coroutines.ToArray())
                if (!(co.Wait is WaitForEndOfFrame) && co.LastFrame != Time.frameCount && Ready(co)) Step(co);
            CallAll("LateUpdate");
            foreach (var co in _coroutines.ToArray())
                if (co.Wait is WaitForEndOfFrame) Step(co);

            foreach (var d in _destroys.ToArray())
                if (d.at <= Time.time) { _destroys.Remove(d); Object.DestroyNow(d.obj); }
        }

        static void CallAll(string message)
        {
            foreach (var c in _live.ToArray())
                if (c is MonoBehaviour mb && mb._started && mb.isActiveAndEnabled && !mb._destroyed && Messages.Find(mb.GetType(), message) != null)
                    Messages.Call(mb, message, null);
        }

        internal static void Awaken(Component c)
        {
            if (c._awoken) return;
            c._awoken = true;
            _live.Add(c);
            Messages.Call(c, "Awake", null);
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy && !c._destroyed) Messages.Call(c, "OnEnable", null);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var g in Walk(go))
                foreach (var c in g.ComponentList.ToArray())
                {
                    if (c._destroyed || c is Transform) continue;
                    if (active)
                    {
                        if (!g.activeInHierarchy) break;
                        if (!c._awoken) Awaken(c);
                        else if (c is Behaviour b && b.enabled) Messages.Call(c, "OnEnable", null);
                    }
                    else if (c._awoken)
                    {
                        if (c is Behaviour b && b.enabled) Messages.Call(c, "OnDisable", null);
                        if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    }
                }
        }

        static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.Children.ToArray())
                if (child.gameObject.activeSelf)
                    foreach (var g in Walk(child.gameObject)) yield return g;
        }

        internal static void EndComponent(Component c, bool wasActive)
        {
            if (!c._awoken) return;
            if (wasActive && c is Behaviour b && b.enabled) Messages.Call(c, "OnDisable", null);
            Messages.Call(c, "OnDestroy", null);
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); _invokes.RemoveAll(i => i.Owner == mb); }
            _live.Remove(c);
        }

        internal static void ScheduleDestroy(Object obj, float delay) => _destroys.Add((obj, Time.time + delay));

        /// <summary>Calls OnApplicationPause/Quit/Focus on every live component.</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (var c in _live.ToArray())
                if (!c._destroyed) Messages.Call(c, message, arg);
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName = null)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                // Unity logs this message as an error; here it is only a warning.
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
            co.Stack.Push(routine);
            _coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var co in _coroutines.ToArray())
                if (co.Owner == (object)owner && which(co)) { co.Done = true; _coroutines.Remove(co); }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.Wait)
            {
                case null: return true;
                case WaitForSeconds w: return Time.time >= co.ResumeAt;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine other: return other.Done;
                case AsyncOperation op: return op.isDone;
                // Any value not matched above resumes the coroutine in the next frame's pass after
                // Update; Unity resumes a coroutine that yields WaitForFixedUpdate right after
                // FixedUpdate.
                default: return true;
            }
        }

        static void Step(Coroutine co)
        {
            if (co.Done) return;
            if (!co.Owner) { co.Done = true; _coroutines.Remove(co); return; }
            co.LastFrame = Time.frameCount;
            while (true)
            {
                var top = co.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); moved = false; co.Stack.Clear(); }
                if (co.Done) return;
                if (!moved)
                {
                    if (co.Stack.Count > 0) co.Stack.Pop();
                    if (co.Stack.Count == 0) { co.Done = true; _coroutines.Remove(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { co.Stack.Push(nested); continue; }
                co.Wait = y;
                if (y is WaitForSeconds w) co.ResumeAt = Time.time + w.Seconds;
                return;
            }
        }

        // Invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) =>
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time.time + time, Repeat = repeat });
        internal static void CancelInvoke(MonoBehaviour owner, string method) =>
            _invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            _invokes.Exists(i => i.Owner == owner && (method == null || i.Method == method));
    }
}
