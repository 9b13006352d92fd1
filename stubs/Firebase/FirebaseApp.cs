// Stand-in for the Firebase Unity SDK core (Firebase, Firebase.Extensions, Firebase.DynamicLinks): every dependency is present here.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available
    }

    /// <summary>
    /// The error a faulted Firebase task carries (inside the task's AggregateException).
    /// </summary>
    public class FirebaseException : Exception
    {
        public FirebaseException(string message) : base(message)
        {
        }
    }

    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        /// <summary>
        /// Runs the continuation on the main thread: in the next frame after the task is done.
        /// </summary>
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(t => Engine.NextFrame(() => continuation(t)), TaskContinuationOptions.ExecuteSynchronously);
        }
    }
}

// TextScript names it and uses nothing from it: no link ever opens the program here.
namespace Firebase.DynamicLinks
{
}
