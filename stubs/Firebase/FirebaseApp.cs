// Stand-in for the Firebase Unity SDK core (Firebase.FirebaseApp, DependencyStatus, FirebaseException, Firebase.Extensions): every dependency is present here.
using System;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableDisabled,
        UnavailableInvalid,
        UnavailableMissing,
        UnavailablePermission,
        UnavailableUpdaterequired,
        UnavailableUpdating,
        UnavailableOther
    }

    /// <summary>
    /// The error a faulted Firebase task carries (inside the task's AggregateException).
    /// </summary>
    public class FirebaseException : Exception
    {
        public FirebaseException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }

    public sealed class FirebaseApp
    {
        private static FirebaseApp defaultInstance;

        private FirebaseApp()
        {
        }

        public static FirebaseApp DefaultInstance
        {
            get
            {
                if (defaultInstance == null)
                    defaultInstance = new FirebaseApp();
                return defaultInstance;
            }
        }

        public string Name { get { return "__FIRAPP_DEFAULT"; } }

        /// <summary>
        /// Nothing to fix here: the stand-in services are always there.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        /// <summary>
        /// Runs the continuation on the main thread: in the next frame of the frame loop.
        /// </summary>
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.None, MainThreadScheduler.Instance);
        }

        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.None, MainThreadScheduler.Instance);
        }

        public static Task<TResult> ContinueWithOnMainThread<TResult>(this Task task, Func<Task, TResult> continuation)
        {
            return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.None, MainThreadScheduler.Instance);
        }

        public static Task<TResult> ContinueWithOnMainThread<T, TResult>(this Task<T> task, Func<Task<T>, TResult> continuation)
        {
            return task.ContinueWith(continuation, CancellationToken.None, TaskContinuationOptions.None, MainThreadScheduler.Instance);
        }

        /// <summary>
        /// Runs each task it is given when the engine raises its next frame.
        /// </summary>
        private sealed class MainThreadScheduler : TaskScheduler
        {
            public static readonly MainThreadScheduler Instance = new MainThreadScheduler();

            protected override void QueueTask(Task task)
            {
                Action handler = null;
                handler = () =>
                {
                    Engine.OnFrame -= handler;
                    TryExecuteTask(task);
                };
                Engine.OnFrame += handler;
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return false;
            }

            protected override System.Collections.Generic.IEnumerable<Task> GetScheduledTasks()
            {
                return new Task[0];
            }
        }
    }
}

namespace Firebase.DynamicLinks
{
    public sealed class ReceivedDynamicLink
    {
        public Uri Url { get; internal set; }
    }

    public sealed class ReceivedDynamicLinkEventArgs : EventArgs
    {
        public ReceivedDynamicLink ReceivedDynamicLink { get; internal set; }
    }

    /// <summary>
    /// No link ever opens the program here, so DynamicLinkReceived is never raised.
    /// </summary>
    public static class DynamicLinks
    {
        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived;
    }
}
