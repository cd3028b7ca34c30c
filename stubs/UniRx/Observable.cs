// Stand-in for UniRx: Observable's factories and operators, handed on to System.Reactive; time runs on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    // Subscribe(...) is System.Reactive's own (System.ObservableExtensions), which src reaches through `using System;`.
    public static partial class Observable
    {
        // Factories
        public static IObservable<T> Return<T>(T value) { return Rx.Return(value, ImmediateScheduler.Instance); }
        public static IObservable<Unit> ReturnUnit() { return Return(Unit.Default); }

        public static IObservable<long> Timer(TimeSpan dueTime) { return Rx.Timer(dueTime, Scheduler.MainThread); }
        public static IObservable<long> Interval(TimeSpan period) { return Rx.Interval(period, Scheduler.MainThread); }

        // Operators
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Where(source, predicate); }
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) { return Rx.AsObservable(source); }
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return Rx.Take(source, count); }
        public static IObservable<T> Share<T>(this IObservable<T> source) { return Rx.RefCount(Rx.Publish(source)); }

        /// <summary>Emits every <paramref name="count"/> values, as a list.</summary>
        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count) { return Rx.Buffer(source, count); }
        /// <summary>Emits what came in during each span of game time.</summary>
        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, TimeSpan timeSpan) { return Rx.Buffer(source, timeSpan, Scheduler.MainThread); }
    }
}
