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
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) { return Rx.Create(subscribe); }
        public static IObservable<T> Defer<T>(Func<IObservable<T>> observableFactory) { return Rx.Defer(observableFactory); }
        public static IObservable<T> Return<T>(T value) { return Rx.Return(value, ImmediateScheduler.Instance); }
        public static IObservable<Unit> ReturnUnit() { return Return(Unit.Default); }
        public static IObservable<T> Empty<T>() { return Rx.Empty<T>(ImmediateScheduler.Instance); }
        public static IObservable<T> Never<T>() { return Rx.Never<T>(); }
        public static IObservable<T> Throw<T>(Exception error) { return Rx.Throw<T>(error, ImmediateScheduler.Instance); }

        public static IObservable<long> Timer(TimeSpan dueTime) { return Rx.Timer(dueTime, Scheduler.MainThread); }
        public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler) { return Rx.Timer(dueTime, scheduler); }
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) { return Rx.Timer(dueTime, period, Scheduler.MainThread); }
        public static IObservable<long> Interval(TimeSpan period) { return Rx.Interval(period, Scheduler.MainThread); }

        // Operators
        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Where(source, predicate); }
        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) { return Rx.Select(source, selector); }
        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) { return Rx.SelectMany(source, selector); }
        public static IObservable<T> AsObservable<T>(this IObservable<T> source) { return Rx.AsObservable(source); }
        public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) { return Rx.Select(source, _ => Unit.Default); }
        public static IObservable<T> Merge<T>(params IObservable<T>[] sources) { return Rx.Merge(sources); }
        public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds)
        {
            var all = new IObservable<T>[seconds.Length + 1];
            all[0] = first;
            seconds.CopyTo(all, 1);
            return Rx.Merge(all);
        }
        public static IObservable<TR> CombineLatest<TL, TRt, TR>(this IObservable<TL> left, IObservable<TRt> right, Func<TL, TRt, TR> selector) { return Rx.CombineLatest(left, right, selector); }
        public static IObservable<IList<T>> CombineLatest<T>(params IObservable<T>[] sources) { return Rx.CombineLatest(sources); }
        public static IObservable<TR> Zip<TL, TRt, TR>(this IObservable<TL> left, IObservable<TRt> right, Func<TL, TRt, TR> selector) { return Rx.Zip(left, right, selector); }
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return Rx.Take(source, count); }
        public static IObservable<T> Skip<T>(this IObservable<T> source, int count) { return Rx.Skip(source, count); }
        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.TakeWhile(source, predicate); }
        public static IObservable<T> SkipWhile<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.SkipWhile(source, predicate); }
        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) { return Rx.TakeUntil(source, other); }
        public static IObservable<T> First<T>(this IObservable<T> source) { return Rx.FirstAsync(source); }
        public static IObservable<T> First<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.FirstAsync(source, predicate); }
        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) { return Rx.DistinctUntilChanged(source); }
        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) { return Rx.StartWith(source, ImmediateScheduler.Instance, value); }
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) { return Rx.Do(source, onNext); }
        public static IObservable<TAcc> Scan<T, TAcc>(this IObservable<T> source, TAcc seed, Func<TAcc, T, TAcc> accumulator) { return Rx.Scan(source, seed, accumulator); }
        public static IObservable<T> Share<T>(this IObservable<T> source) { return Rx.RefCount(Rx.Publish(source)); }
        public static IObservable<T> Finally<T>(this IObservable<T> source, Action finallyAction) { return Rx.Finally(source, finallyAction); }
        public static IObservable<T> Concat<T>(this IObservable<T> first, IObservable<T> second) { return Rx.Concat(first, second); }
        public static IObservable<T> Switch<T>(this IObservable<IObservable<T>> sources) { return Rx.Switch(sources); }

        /// <summary>Emits every <paramref name="count"/> values, as a list.</summary>
        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count) { return Rx.Buffer(source, count); }
        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count, int skip) { return Rx.Buffer(source, count, skip); }
        /// <summary>Emits what came in during each span of game time.</summary>
        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, TimeSpan timeSpan) { return Rx.Buffer(source, timeSpan, Scheduler.MainThread); }
        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) { return Rx.Delay(source, dueTime, Scheduler.MainThread); }
        public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime) { return Rx.Throttle(source, dueTime, Scheduler.MainThread); }
        public static IObservable<T> Sample<T>(this IObservable<T> source, TimeSpan interval) { return Rx.Sample(source, interval, Scheduler.MainThread); }
    }
}
