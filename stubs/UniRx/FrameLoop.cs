// Stand-in for UniRx: the main-thread schedulers and the frame hook, driven by the engine stand-in's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx
{
    public static class Scheduler
    {
        /// <summary>Runs work on the frame loop after game time (Time.time) has passed.</summary>
        public static IScheduler MainThread => FrameLoop.Scaled;
    }

    /// <summary>A scheduler whose clock is one of the engine's times; due work runs when the frame loop reaches it.</summary>
    internal sealed class FrameScheduler : IScheduler, ISchedulerPeriodic, IServiceProvider
    {
        static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        readonly Func<float> clock;
        readonly List<Item> queue = new List<Item>();
        long sequence;

        internal FrameScheduler(Func<float> clock) { this.clock = clock; }

        public DateTimeOffset Now => Epoch + TimeSpan.FromSeconds(clock());

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, TimeSpan.Zero, action);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, dueTime - Now, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            var item = new Item
            {
                Due = clock() + Math.Max(0.0, dueTime.TotalSeconds),
                Sequence = sequence++,
                Run = () => action(this, state),
            };
            queue.Add(item);
            return item;
        }

        /// <summary>Repeats every period of this clock, counted from the due time rather than the frame that ran it.</summary>
        public IDisposable SchedulePeriodic<TState>(TState state, TimeSpan period, Func<TState, TState> action)
        {
            double seconds = Math.Max(0.0, period.TotalSeconds);
            var item = new Item { Due = clock() + seconds, Sequence = sequence++ };
            item.Run = () =>
            {
                state = action(state);
                if (item.Cancelled) return null;
                item.Due += seconds;
                if (seconds <= 0.0) item.Sequence = sequence++;
                queue.Add(item);
                return null;
            };
            queue.Add(item);
            return item;
        }

        public object GetService(Type serviceType) { return serviceType == typeof(ISchedulerPeriodic) ? this : null; }

        /// <summary>Runs, in order of due time, the work that was due before this frame began.</summary>
        internal void Advance()
        {
            double now = clock();
            long limit = sequence;
            while (true)
            {
                Item next = null;
                foreach (var i in queue)
                    if (!i.Cancelled && i.Due <= now && i.Sequence < limit && (next == null || i.Due < next.Due || (i.Due == next.Due && i.Sequence < next.Sequence)))
                        next = i;
                queue.RemoveAll(i => i.Cancelled);
                if (next == null) return;
                queue.Remove(next);
                try { next.Inner = next.Run(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        sealed class Item : IDisposable
        {
            public double Due;
            public long Sequence;
            public Func<IDisposable> Run;
            public IDisposable Inner;
            public bool Cancelled;
            public void Dispose() { Cancelled = true; Inner?.Dispose(); }
        }
    }

    /// <summary>Hooks once into EngineLoop: advances the schedulers and raises the per-frame events UniRx's frame operators use.</summary>
    internal static class FrameLoop
    {
        internal static readonly FrameScheduler Scaled = new FrameScheduler(() => Time.time);
        internal static readonly FrameScheduler Unscaled = new FrameScheduler(() => Time.unscaledTime);
        static readonly List<Action> updates = new List<Action>();
        static readonly List<Action> lateUpdates = new List<Action>();

        static FrameLoop()
        {
            EngineLoop.OnUpdate += dt =>
            {
                Scaled.Advance();
                Unscaled.Advance();
                Raise(updates);
            };
            EngineLoop.OnLateUpdate += () => Raise(lateUpdates);
        }

        static void Raise(List<Action> handlers)
        {
            foreach (var h in handlers.ToArray())
            {
                if (!handlers.Contains(h)) continue;
                try { h(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        /// <summary>Calls <paramref name="onFrame"/> each frame (after Update) until the result is disposed.</summary>
        internal static IDisposable EveryUpdate(Action onFrame) { return Add(updates, onFrame); }

        static IDisposable Add(List<Action> handlers, Action onFrame)
        {
            handlers.Add(onFrame);
            return Disposable.Create(() => handlers.Remove(onFrame));
        }

        /// <summary>Starts a coroutine on a hidden, never-unloaded host behaviour.</summary>
        internal static IDisposable StartCoroutine(IEnumerator routine)
        {
            var host = CoroutineHost.Instance;
            var c = host.StartCoroutine(routine);
            return Disposable.Create(() => { if (host != null) host.StopCoroutine(c); });
        }
    }

    internal sealed class CoroutineHost : MonoBehaviour
    {
        static CoroutineHost instance;

        internal static CoroutineHost Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("UniRx Coroutine Host") { hideFlags = HideFlags.HideAndDontSave };
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<CoroutineHost>();
                }
                return instance;
            }
        }
    }
}
