// Stand-in for UniRx (UniRx.Async): UniTask, awaitable on the engine stand-in's frame loop.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace UniRx.Async
{
    /// <summary>The result holder behind a UniTask: completes once, then runs the awaiting continuations.</summary>
    internal sealed class Promise<T>
    {
        bool done;
        T result;
        ExceptionDispatchInfo error;
        Action continuations;

        public bool IsCompleted => done;

        public void SetResult(T value) { if (done) return; result = value; Finish(); }
        public void SetException(Exception e) { if (done) return; error = ExceptionDispatchInfo.Capture(e); Finish(); }

        void Finish()
        {
            done = true;
            var c = continuations;
            continuations = null;
            c?.Invoke();
        }

        public void OnCompleted(Action continuation) { if (done) continuation(); else continuations += continuation; }

        public T GetResult()
        {
            if (!done) throw new InvalidOperationException("UniTask has not completed yet.");
            error?.Throw();
            return result;
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        readonly Promise<Unit> promise;
        internal UniTask(Promise<Unit> promise) { this.promise = promise; }

        public static readonly UniTask CompletedTask = new UniTask();
        public bool IsCompleted => promise == null || promise.IsCompleted;
        public Awaiter GetAwaiter() { return new Awaiter(promise); }

        public static UniTask<T> FromResult<T>(T value) { return new UniTask<T>(value); }

        /// <summary>Ends once the next frame has run.</summary>
        public static UniTask Yield() { return DelayFrame(1); }

        public static UniTask DelayFrame(int delayFrameCount)
        {
            int frames = 0;
            return WaitUntil(() => ++frames >= delayFrameCount);
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false)
        {
            return Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale);
        }

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false)
        {
            Func<float> clock = ignoreTimeScale ? (Func<float>)(() => Time.unscaledTime) : () => Time.time;
            double until = clock() + delayTimeSpan.TotalSeconds;
            return WaitUntil(() => clock() >= until);
        }

        /// <summary>Checks the predicate once each frame; ends on the first frame it holds.</summary>
        public static UniTask WaitUntil(Func<bool> predicate)
        {
            var p = new Promise<Unit>();
            IDisposable hook = null;
            hook = FrameLoop.EveryUpdate(() =>
            {
                bool met;
                try { met = predicate(); }
                catch (Exception e) { hook.Dispose(); p.SetException(e); return; }
                if (!met) return;
                hook.Dispose();
                p.SetResult(Unit.Default);
            });
            return new UniTask(p);
        }

        public static UniTask WaitWhile(Func<bool> predicate) { return WaitUntil(() => !predicate()); }

        /// <summary>Lets the task run on with no one awaiting it; a failure goes to the log.</summary>
        public void Forget()
        {
            var a = GetAwaiter();
            a.OnCompleted(() => { try { a.GetResult(); } catch (Exception e) { Debug.LogException(e); } });
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly Promise<Unit> promise;
            internal Awaiter(Promise<Unit> promise) { this.promise = promise; }
            public bool IsCompleted => promise == null || promise.IsCompleted;
            public void GetResult() { promise?.GetResult(); }
            public void OnCompleted(Action continuation) { if (promise == null) continuation(); else promise.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) { OnCompleted(continuation); }
        }
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        readonly Promise<T> promise;
        readonly T value;
        internal UniTask(Promise<T> promise) { this.promise = promise; value = default(T); }
        public UniTask(T value) { promise = null; this.value = value; }

        public bool IsCompleted => promise == null || promise.IsCompleted;
        public T Result => promise == null ? value : promise.GetResult();
        public Awaiter GetAwaiter() { return new Awaiter(this); }

        public void Forget()
        {
            var a = GetAwaiter();
            a.OnCompleted(() => { try { a.GetResult(); } catch (Exception e) { Debug.LogException(e); } });
        }

        public readonly struct Awaiter : ICriticalNotifyCompletion
        {
            readonly UniTask<T> task;
            internal Awaiter(UniTask<T> task) { this.task = task; }
            public bool IsCompleted => task.IsCompleted;
            public T GetResult() { return task.Result; }
            public void OnCompleted(Action continuation) { if (task.promise == null) continuation(); else task.promise.OnCompleted(continuation); }
            public void UnsafeOnCompleted(Action continuation) { OnCompleted(continuation); }
        }
    }

    /// <summary>For fire-and-forget async methods: nothing to await; a failure goes to the log.</summary>
    [AsyncMethodBuilder(typeof(AsyncUniTaskVoidMethodBuilder))]
    public readonly struct UniTaskVoid
    {
        public void Forget() { }
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        Promise<T> promise;
        Action moveNext;

        public static AsyncUniTaskMethodBuilder<T> Create() { return default(AsyncUniTaskMethodBuilder<T>); }
        public UniTask<T> Task => new UniTask<T>(PromiseForTask());
        internal Promise<T> PromiseForTask() { return promise ?? (promise = new Promise<T>()); }
        public void SetResult(T result) { (promise ?? (promise = new Promise<T>())).SetResult(result); }
        public void SetException(Exception exception) { (promise ?? (promise = new Promise<T>())).SetException(exception); }
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine { stateMachine.MoveNext(); }
        public void SetStateMachine(IAsyncStateMachine stateMachine) { moveNext = stateMachine.MoveNext; }

        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            if (promise == null) promise = new Promise<T>();
            awaiter.OnCompleted(Continuation(ref stateMachine));
        }

        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine
        {
            if (promise == null) promise = new Promise<T>();
            awaiter.UnsafeOnCompleted(Continuation(ref stateMachine));
        }

        /// <summary>Boxes the state machine once; the box's own builder keeps its MoveNext for later awaits.</summary>
        Action Continuation<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
        {
            if (moveNext != null) return moveNext;
            IAsyncStateMachine boxed = stateMachine;
            boxed.SetStateMachine(boxed);
            return moveNext = boxed.MoveNext;
        }
    }

    public struct AsyncUniTaskMethodBuilder
    {
        AsyncUniTaskMethodBuilder<Unit> inner;

        public static AsyncUniTaskMethodBuilder Create() { return default(AsyncUniTaskMethodBuilder); }
        public UniTask Task => new UniTask(inner.PromiseForTask());
        public void SetResult() { inner.SetResult(Unit.Default); }
        public void SetException(Exception exception) { inner.SetException(exception); }
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine { stateMachine.MoveNext(); }
        public void SetStateMachine(IAsyncStateMachine stateMachine) { inner.SetStateMachine(stateMachine); }
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine { inner.AwaitOnCompleted(ref awaiter, ref stateMachine); }
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine { inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine); }
    }

    public struct AsyncUniTaskVoidMethodBuilder
    {
        AsyncUniTaskMethodBuilder<Unit> inner;

        public static AsyncUniTaskVoidMethodBuilder Create() { return default(AsyncUniTaskVoidMethodBuilder); }
        public UniTaskVoid Task => default(UniTaskVoid);
        public void SetResult() { }
        public void SetException(Exception exception) { Debug.LogException(exception); }
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine { stateMachine.MoveNext(); }
        public void SetStateMachine(IAsyncStateMachine stateMachine) { inner.SetStateMachine(stateMachine); }
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine { inner.AwaitOnCompleted(ref awaiter, ref stateMachine); }
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine { inner.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine); }
    }
}
