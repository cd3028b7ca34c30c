// Stand-in for UniRx: ReactiveProperty<T> and its typed forms; subscribers get the current value, then each change.
using System;
using System.Collections.Generic;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx
{
    /// <summary>
    /// UniRx's version of this interface declares Value and HasValue, but this stub declares no
    /// members, so a value can be read only through the class.
    /// </summary>
    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
    }

    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>
    {
    }

    [Serializable]
    public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
    {
        T current;
        bool disposed;
        readonly RxSubjects.Subject<T> changes = new RxSubjects.Subject<T>();

        public ReactiveProperty() : this(default(T)) { }
        public ReactiveProperty(T initialValue) { current = initialValue; }

        public T Value
        {
            get => current;
            set
            {
                if (EqualityComparer<T>.Default.Equals(current, value)) return;
                SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T value)
        {
            current = value;
            if (!disposed) changes.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (disposed) { observer.OnCompleted(); return System.Reactive.Disposables.Disposable.Empty; }
            observer.OnNext(current);
            return changes.Subscribe(observer);
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            changes.OnCompleted();
            changes.Dispose();
        }

        public override string ToString() { return current == null ? "null" : current.ToString(); }
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty() { }
        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        /// <summary>
        /// This stub has only a parameterless constructor, while UniRx's IntReactiveProperty also
        /// has one that takes a start value.
        /// </summary>
        public IntReactiveProperty() { }
    }
}
