// Stand-in for UniRx: CompositeDisposable, Disposable (over System.Reactive's) and AddTo.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx.Triggers;
using Rx = System.Reactive.Disposables;

namespace UniRx
{
    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        readonly Rx.CompositeDisposable inner;

        public CompositeDisposable() { inner = new Rx.CompositeDisposable(); }

        public int Count => inner.Count;
        public bool IsReadOnly => false;
        public void Add(IDisposable item) { inner.Add(item); }
        public bool Remove(IDisposable item) { return inner.Remove(item); }
        public void Clear() { inner.Clear(); }
        public bool Contains(IDisposable item) { return inner.Contains(item); }
        public void CopyTo(IDisposable[] array, int arrayIndex) { inner.CopyTo(array, arrayIndex); }
        public IEnumerator<IDisposable> GetEnumerator() { return inner.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        public void Dispose() { inner.Dispose(); }
    }

    public static class Disposable
    {
        public static IDisposable Create(Action disposeAction) { return Rx.Disposable.Create(disposeAction); }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            if (disposable == null) throw new ArgumentNullException(nameof(disposable));
            if (container == null) throw new ArgumentNullException(nameof(container));
            container.Add(disposable);
            return disposable;
        }

        /// <summary>Disposes when the GameObject is destroyed.</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (disposable == null) throw new ArgumentNullException(nameof(disposable));
            if (gameObject == null) { disposable.Dispose(); return disposable; }
            var trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null) trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
            trigger.AddDisposableOnDestroy(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (gameObjectComponent == null) { disposable.Dispose(); return disposable; }
            return AddTo(disposable, gameObjectComponent.gameObject);
        }
    }
}
