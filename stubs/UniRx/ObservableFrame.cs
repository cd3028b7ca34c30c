// Stand-in for UniRx: Observable's frame-based factories and operators (counted in EngineLoop frames) and FromCoroutine.
using System;
using System.Collections;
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
    }
}
