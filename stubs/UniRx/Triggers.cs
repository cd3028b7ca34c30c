// Stand-in for UniRx (UniRx.Triggers): small behaviours added on demand that turn engine messages into observables.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        bool calledDestroy;
        Subject<Unit> onDestroy;

        void OnDestroy()
        {
            calledDestroy = true;
            if (onDestroy != null) { onDestroy.OnNext(Unit.Default); onDestroy.OnCompleted(); }
            RaiseOnCompletedOnDestroy();
        }

        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (this == null || calledDestroy) return Observable.ReturnUnit();
            return onDestroy ?? (onDestroy = new Subject<Unit>());
        }

        protected abstract void RaiseOnCompletedOnDestroy();
    }

    /// <summary>Disposes what was added to it (AddTo) when its GameObject is destroyed.</summary>
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        bool awoken, calledDestroy;
        CompositeDisposable disposeOnDestroy;
        IDisposable watch;

        void Awake() { awoken = true; watch?.Dispose(); watch = null; }

        void OnDestroy() { Raise(); }

        void Raise()
        {
            if (calledDestroy) return;
            calledDestroy = true;
            watch?.Dispose();
            disposeOnDestroy?.Dispose();
        }

        /// <summary>An object that never became active gets no OnDestroy, so until it wakes, watch it each frame.</summary>
        void WatchUntilAwake()
        {
            if (awoken || watch != null) return;
            var go = gameObject;
            watch = FrameLoop.EveryUpdate(() => { if (go == null) Raise(); });
        }

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (calledDestroy) { disposable.Dispose(); return; }
            (disposeOnDestroy ?? (disposeOnDestroy = new CompositeDisposable())).Add(disposable);
            WatchUntilAwake();
        }
    }
}
