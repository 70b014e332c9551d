/*
 * Lets a Task be awaited across a remoting boundary. RemoteTask wraps a local Task in a
 * MarshalByRefObject. The awaiting side creates a RemoteTaskCompletionSource, which is also
 * marshalled by reference, and passes it to OnCompleteSynchronizeState. A continuation there
 * copies the fault, cancellation or completion into it, so the source's Task mirrors the remote
 * task's final state.
 */
using System;
using System.Threading.Tasks;

namespace GrapeCity.SpreadSheet.Design.Common
{
    public static class RemoteTaskExtensions
    {
        /// <summary>
        /// Only the completion state crosses over, and results are dropped. The trailing Task.Yield
        /// makes code after the await resume asynchronously instead of inline on the thread that
        /// completed the source.
        /// </summary>
        public async static Task AsTask(this RemoteTask remoteTask)
        {
            var _completionSourceProxy = new RemoteTaskCompletionSource<object>();
            remoteTask.OnCompleteSynchronizeState(_completionSourceProxy);
            await _completionSourceProxy.Task;
            await Task.Yield();
        }

        /// <summary>
        /// Makes a RemoteTask directly awaitable, and each await builds a new completion source
        /// through AsTask.
        /// </summary>
        public static System.Runtime.CompilerServices.TaskAwaiter GetAwaiter(this RemoteTask remoteTask)
        {
            return remoteTask.AsTask().GetAwaiter();
        }

        public static RemoteTask AsRemoteTask(this Task localTask)
        {
            return new RemoteTask(localTask);
        }
    }

    public class RemoteTask : MarshalByRefObject
    {
        private readonly Task _innerTask;
        public RemoteTask(Task innerTask)
        {
            _innerTask = innerTask;

        }

        public static RemoteTask CompletedTask
        {
            get
            {
                // Each read allocates a new wrapper around an already completed task, so awaiting
                // it finishes at once.
                return new RemoteTask(Task.FromResult((object)null));
            }
        }

        public void OnCompleteSynchronizeState(RemoteTaskCompletionSource<object> completionSourceProxy)
        {
            // ExecuteSynchronously runs the callback on the thread that finishes the inner task.
            // On a fault the whole AggregateException is passed along, so an awaiter catches that
            // AggregateException rather than the inner error.
            _innerTask.ContinueWith((t) =>
            {
                if (t.IsFaulted)
                {
                    completionSourceProxy.TrySetException(t.Exception);
                }
                else if (t.IsCanceled)
                {
                    completionSourceProxy.TrySetCancelled();
                }
                else
                {
                    completionSourceProxy.TrySetResult(null);
                }
            }, TaskContinuationOptions.ExecuteSynchronously);
        }
    }

    public class RemoteTaskCompletionSource<T> : MarshalByRefObject
    {
        private readonly TaskCompletionSource<T> _completionSource = new TaskCompletionSource<T>();

        public bool TrySetResult(T result)
        {
            return _completionSource.TrySetResult(result);
        }

        public bool TrySetCancelled()
        {
            return _completionSource.TrySetCanceled();
        }

        public bool TrySetException(Exception ex)
        {
            return _completionSource.TrySetException(ex);
        }

        public Task<T> Task
        {
            get { return _completionSource.Task; }
        }
    }
}
