// Stand-in for UniRx: Subject<T>, handing the work on to System.Reactive's subject.
using System;
using RxSubject = System.Reactive.Subjects;

namespace UniRx
{
    /// <summary>
    /// UniRx's Subject also has HasObservers, but this one does not.
    /// </summary>
    public sealed class Subject<T> : RxSubject.ISubject<T>, IDisposable
    {
        readonly RxSubject.Subject<T> inner = new RxSubject.Subject<T>();

        public void OnNext(T value) { inner.OnNext(value); }
        public void OnError(Exception error) { inner.OnError(error); }
        public void OnCompleted() { inner.OnCompleted(); }
        public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
        public void Dispose() { inner.Dispose(); }
    }
}
