/*
 * Turns the journal state of a scheduled job into REST result objects. WaitForJobFinish(requestId)
 * wraps the journal watcher's status callback in a task that completes on the first status other
 * than Scheduled or Running. The overload that also takes an IJournal awaits that task and reads
 * either the task result or the fault into a RequestInfo. GetRequestResult checks that RequestInfo
 * through EnsureSuccessful before it fetches the cached output by its primary URL. GetJobResult
 * and GetJobScheduledTaskResult read the current status once and do not wait.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Remoting.Runner;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Handlers;
using QuaveRen.Server.RestApi.Resources;

namespace QuaveRen.Server.RestApi.Extensions
{
    internal static class JobExtensions
    {
        /// <summary>
        /// Returns a task that completes when the watched entry reaches a final status, then ends
        /// the watch.
        /// </summary>
        public static Task<JournalEntryStatus> WaitForJobFinish(this IJournalWatcher journalWatcher, Guid requestId)
        {
            if (journalWatcher == null)
            {
                throw new ArgumentNullException(nameof(journalWatcher));
            }
            var tcs = new TaskCompletionSource<JournalEntryStatus>();
            var watchHandle = journalWatcher.WatchJournalEntryStatus(requestId, status =>
            {
                // Any status other than Scheduled or Running counts as final and becomes the task
                // result, for example Success, Cancelled or Fault.
                if (status != JournalEntryStatus.Scheduled && status != JournalEntryStatus.Running)
                {
                    tcs.SetResult(status);
                }
            });
            // A null handle means no callback will come for this request id, so the task completes
            // at once with NotFound; without this the returned task would never finish.
            if (watchHandle == null)
            {
                tcs.SetResult(JournalEntryStatus.NotFound);
            }
            // The continuation disposes the watch once a result is set, so the subscription lasts
            // only as long as the wait, and passes the status through unchanged.
            return tcs.Task.ContinueWith(t =>
            {
                if (watchHandle != null)
                {
                    watchHandle.Dispose();
                }
                return t.Result;
            });
        }

        /// <summary>
        /// Pairs a result with a flag that tells whether the wait ran out; on timeout, Value is
        /// default(T).
        /// </summary>
        internal struct ResultWithTimeout<T>
        {
            public T Value { get; private set; }
            public bool IsTimeout { get; private set; }

            public ResultWithTimeout(T value, bool isTimeout) : this()
            {
                Value = value;
                IsTimeout = isTimeout;
            }
        }

        /// <summary>
        /// Races t against Task.Delay(timeout), and whichever finishes first decides the result. A
        /// zero timeout reports a timeout at once without looking at t, even if t has already
        /// completed. On timeout, t is not cancelled and keeps running.
        /// </summary>
        public static async Task<ResultWithTimeout<T>> WaitWithTimeout<T>(this Task<T> t, TimeSpan timeout)
        {
            if (timeout.Ticks == 0)
            {
                return new ResultWithTimeout<T>(default(T), true);
            }
            var timeoutTask = Task.Delay(timeout);
            var completedTask = await Task.WhenAny(t, timeoutTask);
            if (completedTask == t)
            {
                // If t faulted or was cancelled, reading t.Result rethrows its exception wrapped
                // in an AggregateException.
                return new ResultWithTimeout<T>(t.Result, false);
            }
            return new ResultWithTimeout<T>(default(T), true);
        }

        /// <summary>
        /// Waits for the final status and builds a RequestInfo from it. NotFound yields only an
        /// empty RequestId with no State set. Any status the switch does not list throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static async Task<RequestInfo> WaitForJobFinish(this IJournalWatcher journalWatcher, IJournal journal, Guid requestId)
        {
            if (journalWatcher == null)
                throw new ArgumentNullException(nameof(journalWatcher));
            if (journal == null)
                throw new ArgumentNullException(nameof(journal));
            var result = await journalWatcher.WaitForJobFinish(requestId);
            switch (result)
            {
                case JournalEntryStatus.NotFound:
                    return new RequestInfo { RequestId = string.Empty };
                case JournalEntryStatus.Success:
                    {
                        // Only a ReportTaskResult carries a snapshot id, so any other result type
                        // leaves SnapshotId null.
                        var result1 = journal.Select(new JournalEntryResultQuery(requestId)) as TaskResult;
                        var reportResult = result1 as ReportTaskResult;
                        var snapshotId = reportResult?.SnapshotId;
                        return new RequestInfo
                        {
                            State = result,
                            PrimaryUrl = result1.IfNotNull(x => x.PrimaryUrl),
                            RequestId = requestId.ToString(),
                            SnapshotId = snapshotId
                        };
                    }
                case JournalEntryStatus.Cancelled:
                    return new RequestInfo { State = result, RequestId = requestId.ToString() };
                case JournalEntryStatus.Fault:
                    {
                        // Both the fault details, stored as Exception, and the whole fault object
                        // are kept; EnsureSuccessful throws with Exception first when it is
                        // present.
                        var fault = journal.Select(new JournalEntryTaskFaultQuery(requestId));
                        return new RequestInfo
                        {
                            State = result,
                            Exception = fault.IfNotNull(x => x.Details),
                            Fault = fault,
                            RequestId = requestId.ToString()
                        };
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Reads the status once without waiting. A non-success status returns only Status, plus
        /// Error when the status is Fault. Success loads the result text from the cache at the
        /// journal's URI and throws if that URI is empty or the cache returns no stream.
        /// </summary>
        internal static JobResultInfo GetJobResult(this IControllerService controller, Guid requestId, IJournal journal)
        {
            var jobResult = new JobResultInfo();

            JournalEntryStatus status = journal.Select(new JournalEntryStatusQuery(requestId));
            jobResult.Status = status;

            if (status == JournalEntryStatus.Fault)
            {
                var fault = journal.Select(new JournalEntryDetailsQuery(requestId));
                jobResult.Error = fault?.Message;
            }

            if (status != JournalEntryStatus.Success)
                return jobResult;

            string cache = journal.Select(new JournalEntryUriQuery(requestId));

            if (string.IsNullOrEmpty(cache))
            {
                throw new Exception(SR.ResultCacheUrlEmpty);
            }

            var stream = RestApiTools.GetItemFromCache(controller, cache);

            if (stream == null)
            {
                throw new Exception(SR.ResultCacheEmpty);
            }

            // The stream is disposed after its whole content is read as text.
            using (stream)
            {
                using (var reader = new StreamReader(stream))
                {
                    jobResult.Data = reader.ReadToEnd();
                }
            }

            return jobResult;
        }

        /// <summary>
        /// Uses the same status and error lookup as GetJobResult but never loads result data.
        /// </summary>
        internal static ScheduledTaskResultInfo GetJobScheduledTaskResult(this IControllerService controller, Guid requestId, IJournal journal)
        {
            var jobResult = new ScheduledTaskResultInfo();

            var status = journal.Select(new JournalEntryStatusQuery(requestId));
            jobResult.Status = status;

            if (status == JournalEntryStatus.Fault)
            {
                var fault = journal.Select(new JournalEntryDetailsQuery(requestId));
                jobResult.Error = fault?.Message;
            }

            return jobResult;
        }

        /// <summary>
        /// EnsureSuccessful runs first, so only a successful info with a non-empty PrimaryUrl
        /// reaches the cache lookup; startPosition and length are passed through to
        /// RestApiTools.GetCacheItem unchanged.
        /// </summary>
        internal static CacheValue GetRequestResult(this RequestInfo info, IControllerService controller, long startPosition = 0, int length = 0)
        {
            info.EnsureSuccessful();
            var localResult = RestApiTools.GetCacheItem(controller, info.PrimaryUrl, startPosition, length);
            if (localResult == null)
            {
                throw new Exception(SR.ResultCacheEmpty);
            }
            return localResult;
        }

        /// <summary>
        /// True while the job is still in progress, that is Scheduled or Running; every final
        /// status gives false.
        /// </summary>
        internal static bool JobIsAccepted(this JobResultInfo jobResult)
        {
            return jobResult.Status == JournalEntryStatus.Scheduled
                || jobResult.Status == JournalEntryStatus.Running;
        }

        internal static bool JobIsAccepted(this ScheduledTaskResultInfo jobResult)
        {
            return jobResult.Status == JournalEntryStatus.Scheduled
                || jobResult.Status == JournalEntryStatus.Running;
        }

        /// <summary>
        /// Throws for anything but a success with a URL. The checks run in order: Fault, which
        /// throws an ExceptionDetail fault, then a TaskFault fault, then a generic exception; then
        /// Cancelled; then any other non-success state; then an empty PrimaryUrl.
        /// </summary>
        private static void EnsureSuccessful(this RequestInfo info)
        {
            if (info.State == JournalEntryStatus.Fault)
            {
                if (info.Exception != null)
                {
                    throw new System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail>(info.Exception);
                }
                if (info.Fault != null)
                {
                    throw new System.ServiceModel.FaultException<TaskFault>(info.Fault);
                }
                throw new Exception(SR.UnknownTaskFault);
            }
            if (info.State == JournalEntryStatus.Cancelled)
            {
                throw new Exception(SR.RequestWasCancelled);
            }
            if (info.State != JournalEntryStatus.Success)
            {
                throw new Exception(SR.RequestJobWasNotAccomplished);
            }
            if (string.IsNullOrEmpty(info.PrimaryUrl))
            {
                throw new Exception(SR.ResultCacheUrlEmpty);
            }
        }
    }
}
