// Stand-in for the Unity engine: the frame loop that drives behaviours, coroutines and delayed destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>The stand-in's player loop: the host (or a test) calls <see cref="Frame"/> to run one frame.</summary>
    public static class EngineLoop
    {
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly List<Action> endOfFrame = new List<Action>();

        /// <summary>Called after each frame's updates, before the end of the frame (UniRx, DOTween and the like hook in here).</summary>
        public static event Action<float> OnUpdate;
        public static event Action OnLateUpdate;
        /// <summary>How many frames have run.</summary>
        public static int FrameCount { get; private set; }

        internal static void Register(Behaviour b) { if (!behaviours.Contains(b)) behaviours.Add(b); }
        internal static void Unregister(Behaviour b) { behaviours.Remove(b); }
        internal static void DestroyLater(Object obj, float delay) { pendingDestroy.Add((obj, Time.time + delay)); }
        internal static void DestroyAtEndOfFrame(Object obj) { pendingDestroy.Add((obj, float.MinValue)); }
        internal static void AtEndOfFrame(Action a) { endOfFrame.Add(a); }

        /// <summary>Runs one frame of <paramref name="deltaTime"/> seconds: Start, FixedUpdate, Update, coroutines, LateUpdate, destruction.</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            FrameCount++;
            foreach (var b in Live()) if (!b.started && Runs(b)) { b.started = true; LifeCycle.Call(b, "Start"); }
            // as in the engine, no fixed step (FixedUpdate, physics) runs while time is stopped (timeScale 0)
            if (Time.timeScale > 0) foreach (var b in Live()) if (b.started && Runs(b)) LifeCycle.Call(b, "FixedUpdate");
            foreach (var b in Live()) if (b.started && Runs(b)) LifeCycle.Call(b, "Update");
            foreach (var mb in Live().OfType<MonoBehaviour>())
                foreach (var c in mb.coroutines.ToArray()) if (!c.Done && c.Ready()) c.Step();
            if (OnUpdate != null) foreach (Action<float> h in OnUpdate.GetInvocationList()) Safe(() => h(deltaTime));
            foreach (var b in Live()) if (b.started && Runs(b)) LifeCycle.Call(b, "LateUpdate");
            if (OnLateUpdate != null) foreach (Action h in OnLateUpdate.GetInvocationList()) Safe(h);
            var actions = endOfFrame.ToArray(); endOfFrame.Clear();
            foreach (var a in actions) Safe(a);
            foreach (var d in pendingDestroy.Where(p => p.at <= Time.time).ToList())
            {
                pendingDestroy.Remove(d);
                Object.DestroyNow(d.obj);
            }
            Input.EndFrame();
        }

        /// <summary>Runs frames of <paramref name="step"/> seconds until <paramref name="seconds"/> of game time have passed.</summary>
        public static void Run(float seconds, float step = 1f / 30f)
        {
            for (float t = 0; t < seconds; t += step) Frame(step);
        }

        /// <summary>An exception in a handler is logged, as the engine does, and the frame goes on.</summary>
        static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static bool Runs(Behaviour b) { return !b.destroyed && b.isActiveAndEnabled && b.gameObject.IsLive; }

        static Behaviour[] Live() { return behaviours.Where(b => !b.destroyed && b.gameObject != null && b.gameObject.IsLive).ToArray(); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly MonoBehaviour owner;
        object waitingOn;
        int yieldFrame;
        internal IEnumerator Routine { get; }
        internal bool Done { get; private set; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; Routine = routine; stack.Push(routine); }

        internal void Stop() { Done = true; owner.coroutines.Remove(this); }

        /// <summary>Whether what the routine yielded has come to pass (in the update of a later frame).</summary>
        internal bool Ready()
        {
            if (EngineLoop.FrameCount <= yieldFrame) return false;
            switch (waitingOn)
            {
                case WaitForSeconds w: return Time.time >= w.Until;
                case Coroutine other: return other.Done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal void Step()
        {
            while (!Done)
            {
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var yielded = top.Current;
                if (yielded is IEnumerator nested) { stack.Push(nested); continue; }
                if (yielded is WaitForSeconds w) w.Until = Time.time + w.Seconds;
                waitingOn = yielded;
                yieldFrame = EngineLoop.FrameCount;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        internal float Until;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        Action<AsyncOperation> completedHandlers;
        /// <summary>Raised when the operation is done; a handler added after that runs at once, as in the engine.</summary>
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value?.Invoke(this); else completedHandlers += value; }
            remove { completedHandlers -= value; }
        }
        internal void Complete()
        {
            if (isDone) return;
            isDone = true;
            var handlers = completedHandlers; completedHandlers = null;
            handlers?.Invoke(this);
        }
    }
}
