// Stand-in for UniRx: Observable's frame-based factories and operators (counted in EngineLoop frames) and FromCoroutine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static partial class Observable
    {
        /// <summary>Emits 0, 1, 2... once each frame, after the behaviours' Update.</summary>
        public static IObservable<long> EveryUpdate()
        {
            return Rx.Create<long>(o => { long n = 0; return FrameLoop.EveryUpdate(() => o.OnNext(n++)); });
        }

        public static IObservable<long> EveryLateUpdate()
        {
            return Rx.Create<long>(o => { long n = 0; return FrameLoop.EveryLateUpdate(() => o.OnNext(n++)); });
        }

        /// <summary>The engine stand-in runs one fixed step per frame, so this ticks once a frame too.</summary>
        public static IObservable<long> EveryFixedUpdate() { return EveryUpdate(); }

        /// <summary>Emits 0 once <paramref name="dueTimeFrameCount"/> frames have run, then completes.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount)
        {
            return Rx.Create<long>(o =>
            {
                int frames = 0;
                IDisposable hook = null;
                hook = FrameLoop.EveryUpdate(() =>
                {
                    if (++frames < dueTimeFrameCount) return;
                    hook.Dispose();
                    o.OnNext(0);
                    o.OnCompleted();
                });
                return hook;
            });
        }

        /// <summary>Emits 0 after <paramref name="dueTimeFrameCount"/> frames, then 1, 2... every <paramref name="periodFrameCount"/> frames.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount, int periodFrameCount)
        {
            return Rx.Create<long>(o =>
            {
                int frames = 0, due = dueTimeFrameCount;
                long n = 0;
                return FrameLoop.EveryUpdate(() =>
                {
                    if (++frames < due) return;
                    frames = 0;
                    due = Math.Max(1, periodFrameCount);
                    o.OnNext(n++);
                });
            });
        }

        public static IObservable<long> IntervalFrame(int intervalFrameCount) { return TimerFrame(intervalFrameCount, intervalFrameCount); }

        public static IObservable<Unit> NextFrame() { return Rx.Select(TimerFrame(1), _ => Unit.Default); }

        /// <summary>Runs the coroutine on a hidden host behaviour; emits Unit and completes when it ends. Disposing stops it.</summary>
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
        {
            return Rx.Create<Unit>(o => FrameLoop.StartCoroutine(RunThenNotify(coroutine(), o)));
        }

        /// <summary>Like FromCoroutine for a coroutine already started as an enumerator: runs it on the frame loop when subscribed.</summary>
        public static IObservable<Unit> ToObservable(this IEnumerator coroutine)
        {
            return Rx.Create<Unit>(o => FrameLoop.StartCoroutine(RunThenNotify(coroutine, o)));
        }

        static IEnumerator RunThenNotify(IEnumerator routine, IObserver<Unit> observer)
        {
            yield return routine;
            observer.OnNext(Unit.Default);
            observer.OnCompleted();
        }

        /// <summary>Emits the selected value now and then each frame it changes; completes when the source is destroyed.</summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class
        {
            return Rx.Create<TProperty>(o =>
            {
                var unityObject = source as UnityEngine.Object;
                bool gone() => (object)unityObject != null ? unityObject == null : source == null;
                if (gone()) { o.OnCompleted(); return Disposable.Empty; }
                var last = propertySelector(source);
                o.OnNext(last);
                IDisposable hook = null;
                hook = FrameLoop.EveryUpdate(() =>
                {
                    if (gone()) { hook.Dispose(); o.OnCompleted(); return; }
                    var value = propertySelector(source);
                    if (EqualityComparer<TProperty>.Default.Equals(value, last)) return;
                    last = value;
                    o.OnNext(value);
                });
                return hook;
            });
        }

        /// <summary>Passes each value (and the end) on <paramref name="frameCount"/> frames later.</summary>
        public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount)
        {
            return Rx.Create<T>(o =>
            {
                var pending = new Queue<(int frame, bool end, T value)>();
                var hook = FrameLoop.EveryUpdate(() =>
                {
                    while (pending.Count > 0 && pending.Peek().frame <= EngineLoop.FrameCount)
                    {
                        var p = pending.Dequeue();
                        if (p.end) o.OnCompleted(); else o.OnNext(p.value);
                    }
                });
                var sub = source.Subscribe(
                    v => pending.Enqueue((EngineLoop.FrameCount + frameCount, false, v)),
                    o.OnError,
                    () => pending.Enqueue((EngineLoop.FrameCount + frameCount, true, default(T))));
                return new CompositeDisposable(sub, hook);
            });
        }

        /// <summary>Passes a value on once <paramref name="frameCount"/> frames have run with no newer value.</summary>
        public static IObservable<T> ThrottleFrame<T>(this IObservable<T> source, int frameCount)
        {
            return Rx.Create<T>(o =>
            {
                bool pending = false;
                int at = 0;
                T latest = default(T);
                var hook = FrameLoop.EveryUpdate(() =>
                {
                    if (!pending || EngineLoop.FrameCount - at < frameCount) return;
                    pending = false;
                    o.OnNext(latest);
                });
                var sub = source.Subscribe(
                    v => { latest = v; pending = true; at = EngineLoop.FrameCount; },
                    o.OnError,
                    () => { if (pending) { pending = false; o.OnNext(latest); } o.OnCompleted(); });
                return new CompositeDisposable(sub, hook);
            });
        }
    }
}
