// Stand-in for Cysharp.Threading.Tasks (UniTask): awaitables over Task whose waits count the game time of
// the frame loop and whose continuations run on it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Cysharp.Threading.Tasks
{
    public enum PlayerLoopTiming { Update }
    public enum DelayType { DeltaTime, UnscaledDeltaTime }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder))]
    public readonly struct UniTask
    {
        internal readonly Task Task;
        public UniTask(Task task) { Task = task; }
        /// <summary>
        /// Because this wraps a Task, the same UniTask can be awaited any number of times here;
        /// UniTask allows only one await per instance.
        /// </summary>
        public TaskAwaiter GetAwaiter() => (Task ?? System.Threading.Tasks.Task.CompletedTask).GetAwaiter();

        public async UniTask<bool> SuppressCancellationThrow()
        {
            try { await this; return false; }
            catch (OperationCanceledException) { return true; }
        }

        public static UniTask Delay(int millisecondsDelay, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(TimeSpan.FromMilliseconds(millisecondsDelay), ignoreTimeScale, delayTiming, cancellationToken);

        public static UniTask Delay(TimeSpan delayTimeSpan, bool ignoreTimeScale = false,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Delay(delayTimeSpan, ignoreTimeScale ? DelayType.UnscaledDeltaTime : DelayType.DeltaTime, delayTiming, cancellationToken);

        /// <summary>
        /// delayTiming is ignored, and every wait is counted down in the frame loop's timers phase;
        /// UniTask instead resumes at the player-loop timing it is given.
        /// </summary>
        public static UniTask Delay(TimeSpan delayTimeSpan, DelayType delayType,
            PlayerLoopTiming delayTiming = PlayerLoopTiming.Update, CancellationToken cancellationToken = default) =>
            Waits.Add(delayTimeSpan.TotalSeconds, delayType, cancellationToken);

        /// <summary>Resumes on the next frame.</summary>
        public static UniTask Yield(CancellationToken cancellationToken) => Waits.Add(0, DelayType.DeltaTime, cancellationToken);
        public static UniTask Yield(PlayerLoopTiming timing, CancellationToken cancellationToken = default) =>
            Waits.Add(0, DelayType.DeltaTime, cancellationToken);
    }

    [AsyncMethodBuilder(typeof(AsyncUniTaskMethodBuilder<>))]
    public readonly struct UniTask<T>
    {
        internal readonly Task<T> Task;
        public UniTask(Task<T> task) { Task = task; }
        /// <summary>
        /// A default UniTask&lt;T&gt; has a null Task and throws here, whereas in UniTask a default
        /// UniTask&lt;T&gt; is already complete with default(T).
        /// </summary>
        public TaskAwaiter<T> GetAwaiter() => Task.GetAwaiter();
    }

    public struct AsyncUniTaskMethodBuilder
    {
        AsyncTaskMethodBuilder _builder;
        public static AsyncUniTaskMethodBuilder Create() => new AsyncUniTaskMethodBuilder { _builder = AsyncTaskMethodBuilder.Create() };
        public UniTask Task => new UniTask(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult() => _builder.SetResult();
        public void SetException(Exception exception) => _builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public struct AsyncUniTaskMethodBuilder<T>
    {
        AsyncTaskMethodBuilder<T> _builder;
        public static AsyncUniTaskMethodBuilder<T> Create() => new AsyncUniTaskMethodBuilder<T> { _builder = AsyncTaskMethodBuilder<T>.Create() };
        public UniTask<T> Task => new UniTask<T>(_builder.Task);
        public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => _builder.Start(ref stateMachine);
        public void SetStateMachine(IAsyncStateMachine stateMachine) => _builder.SetStateMachine(stateMachine);
        public void SetResult(T result) => _builder.SetResult(result);
        public void SetException(Exception exception) => _builder.SetException(exception);
        public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitOnCompleted(ref awaiter, ref stateMachine);
        public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
            where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => _builder.AwaitUnsafeOnCompleted(ref awaiter, ref stateMachine);
    }

    public class UniTaskCompletionSource
    {
        readonly TaskCompletionSource<bool> _tcs = new TaskCompletionSource<bool>();
        public UniTask Task => new UniTask(_tcs.Task);
        public bool TrySetResult() => _tcs.TrySetResult(true);
    }

    public static class UniTaskExtensions
    {
        /// <summary>Runs the task without awaiting it; a fault is logged, a cancellation is not.</summary>
        public static void Forget(this UniTask task) => Observe(task.Task);

        static async void Observe(Task task)
        {
            if (task == null) return;
            try { await task; }
            catch (OperationCanceledException) { }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static UniTask AsUniTask(this Task task) => new UniTask(task);

        public static async UniTask AttachExternalCancellation(this UniTask task, CancellationToken cancellationToken)
        {
            if (!cancellationToken.CanBeCanceled) { await task; return; }
            var cancelled = new TaskCompletionSource<bool>();
            using (cancellationToken.Register(() => cancelled.TrySetCanceled(cancellationToken)))
            {
                var inner = task.Task ?? Task.CompletedTask;
                await await Task.WhenAny(inner, cancelled.Task);
            }
        }

        public static CancellationToken GetCancellationTokenOnDestroy(this MonoBehaviour component) => component.destroyCancellationToken;
    }

    /// <summary>Pending Delay/Yield waits, advanced and completed by the frame loop.</summary>
    internal static class Waits
    {
        sealed class Wait
        {
            public double Left;
            public int Frame;
            public DelayType Type;
            public TaskCompletionSource<bool> Source;
            public CancellationTokenRegistration Registration;
        }

        static readonly List<Wait> _waits = new List<Wait>();

        static Waits()
        {
            World.TimersPhase += Tick;
            World.ResetHooks += () => _waits.Clear();
        }

        internal static UniTask Add(double seconds, DelayType type, CancellationToken token)
        {
            if (token.IsCancellationRequested) return new UniTask(Task.FromCanceled(token));
            var w = new Wait { Left = seconds, Frame = Time.frameCount, Type = type, Source = new TaskCompletionSource<bool>() };
            if (token.CanBeCanceled)
                w.Registration = token.Register(() => { _waits.Remove(w); w.Source.TrySetCanceled(token); });
            _waits.Add(w);
            return new UniTask(w.Source.Task);
        }

        static void Tick()
        {
            foreach (var w in _waits.ToList())
            {
                if (w.Frame == Time.frameCount) continue;
                w.Left -= w.Type == DelayType.DeltaTime ? Time.deltaTime : Time.unscaledDeltaTime;
                if (w.Left > 1e-6) continue;
                _waits.Remove(w);
                w.Registration.Dispose();
                w.Source.TrySetResult(true);
            }
        }
    }
}
