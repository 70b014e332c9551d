/*
 * Turns journal entries for a request into results the REST layer can return. The first
 * WaitForJobFinish subscribes to status changes and completes once the status leaves NotScheduled
 * and Pending, or at once with NotRegistered when no watch could be set up. The journal-aware
 * overload maps that final status to a RequestInfo, querying the journal for the task result or
 * fault. GetRequestResult passes that info through EnsureSuccessful before reading the cached
 * result by its PrimaryUrl. GetJobResult and GetJobScheduledTaskResult read the status without
 * waiting; the first also loads cached data for Tasked jobs.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Handlers;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Remoting.Runner;

namespace QuaveRen.Server.RestApi.Extensions
{
	/// <summary>
	/// Job processing specific extensions
	/// </summary>
	internal static class JobExtensions
	{
		#region public

		public static Task<JournalEntryStatus> WaitForJobFinish(this IJournalWatcher journalWatcher, Guid requestId )
		{
			if ( journalWatcher == null )
				throw new ArgumentNullException( nameof(journalWatcher) );

			var tcs = new TaskCompletionSource<JournalEntryStatus>();
			var watchHandle = journalWatcher.WatchJournalEntryStatus( requestId, status =>
			{
				// NotScheduled and Pending are intermediate states, so they are ignored and the
				// task stays incomplete until some other status is reported.
				if ( status != JournalEntryStatus.NotScheduled && status != JournalEntryStatus.Pending )
					tcs.SetResult( status );
			} );

			// A null handle means nothing will report a status, so the task completes immediately
			// with NotRegistered instead of waiting forever.
			if ( watchHandle == null )
			{
				tcs.SetResult( JournalEntryStatus.NotRegistered );
			}

			// The continuation disposes the watch handle once a status arrives, which ends the
			// subscription for this request.
			return tcs.Task.ContinueWith( t =>
			{
				if ( watchHandle != null )
					watchHandle.Dispose();

				return t.Result;
			} );
		}

		public static async Task<ResultWithTimeout<T>> WaitWithTimeout<T>(this Task<T> t, TimeSpan timeout)
		{
			// A zero timeout reports a timeout immediately without awaiting t, even if t has
			// already finished.
			if ( timeout.Ticks == 0 )
				return new ResultWithTimeout<T>(default(T), true);

			// WhenAny does not cancel the loser; when the delay wins, t keeps running and its
			// result is dropped.
			if (await Task.WhenAny(t, Task.Delay(timeout)) == t)
				return new ResultWithTimeout<T>(t.Result, false);

			return new ResultWithTimeout<T>(default(T), true);
		}

		/// <summary>
		/// Value is default(T) whenever IsTimeout is true, so callers must check IsTimeout first.
		/// </summary>
		internal struct ResultWithTimeout<T>
		{
			public T Value { get; }
			public bool IsTimeout { get; }

			public ResultWithTimeout(T value, bool isTimeout)
			{
				Value = value;
				IsTimeout = isTimeout;
			}
		}

		#endregion //public

		#region internal

		internal static async Task<RequestInfo> WaitForJobFinish(this IJournalWatcher journalWatcher,
			IJournal journal,	Guid requestId )
		{
			if ( journalWatcher == null )
				throw new ArgumentNullException( nameof(journalWatcher) );
			if ( journal == null )
				throw new ArgumentNullException( nameof(journal) );

			var jobStatus = await WaitForJobFinish( journalWatcher, requestId );
			switch ( jobStatus )
			{
				case JournalEntryStatus.NotRegistered:
					// NotRegistered yields an empty RequestId and leaves State at its default.
					return new RequestInfo{RequestId = string.Empty};
				case JournalEntryStatus.Tasked:
				{
					// The as casts give null for other result types; only a ReportTaskResult
					// supplies a SnapshotId, so other results leave it null.
					var taskResult =
						journal.Select<ITaskResult>( new JournalEntryResultQuery( requestId ) ) as Implementation.TaskResult;
					var reportResult = taskResult as ReportTaskResult;
					var snapshotId = reportResult != null ? reportResult.SnapshotId : null;
					return new RequestInfo
					{
						State = jobStatus,
						PrimaryUrl = taskResult.IfNotNull(x => x.PrimaryUrl),
						RequestId = requestId.ToString(),
						SnapshotId = snapshotId
					};
				}
				case JournalEntryStatus.Scheduled:
					return new RequestInfo
					{
						State = jobStatus,
						RequestId = requestId.ToString()
					};
				case JournalEntryStatus.NotCompleted:
				{
					var taskFault = journal.Select<TaskFault>( new JournalEntryTaskFaultQuery( requestId ) );
					return new RequestInfo
					{
						State = jobStatus,
						Exception = taskFault.IfNotNull( fault => fault.Details ),
						Fault = taskFault,
						RequestId = requestId.ToString()
					};
				}
				default:
					// Any status not handled above, such as one added to the enum later, ends up
					// here.
					throw new ArgumentOutOfRangeException();
			}
		}

		internal static JobResultInfo GetJobResult(this IControllerService controller, Guid requestId, IJournal journal )
		{
			var jobResult = new JobResultInfo();
			var jobStatus = journal.Select<JournalEntryStatus>( new JournalEntryStatusQuery( requestId ) );
			jobResult.Status = jobStatus;

			if (jobStatus == JournalEntryStatus.NotCompleted)
			{
				var exception = journal.Select<ExceptionDetail>( new JournalEntryDetailsQuery( requestId ) );
				jobResult.Error = exception?.Message;
			}

			// Jobs that are not Tasked return with only Status, plus Error for NotCompleted, and
			// Data stays null.
			if (jobStatus != JournalEntryStatus.Tasked)
				return jobResult;

			// The journal holds the cache key for the result, and that key is used to read the
			// cached stream.
			var json = journal.Select<string>( new JournalEntryUriQuery( requestId ) );
			if (string.IsNullOrEmpty( json ))
				throw new Exception( SR.ResultCacheUrlEmpty );
			// Disposing the StreamReader also disposes the stream, and the outer using disposes it
			// again, which is harmless.
			using (var stream = RestApiTools.GetItemFromCache( controller, json ))
			{
				if (stream == null)
					throw new Exception( SR.ResultCacheEmpty );
				using (var tableDefStream = new StreamReader(stream))
					jobResult.Data = tableDefStream.ReadToEnd();
			}

			return jobResult;
		}

		internal static ScheduledTaskResultInfo GetJobScheduledTaskResult(this IControllerService controller, Guid requestId, IJournal journal )
		{
			var jobResult = new ScheduledTaskResultInfo();
			var jobStatus = journal.Select<JournalEntryStatus>( new JournalEntryStatusQuery( requestId ) );
			jobResult.Status = jobStatus;

			if (jobStatus == JournalEntryStatus.NotCompleted)
			{
				var exception = journal.Select<ExceptionDetail>( new JournalEntryDetailsQuery( requestId ) );
				jobResult.Error = exception?.Message;
			}

			return jobResult;
		}

		/// <summary>
		/// startPosition and length are passed to the cache read unchanged for partial reads.
		/// </summary>
		internal static CacheValue GetRequestResult( this RequestInfo info, IControllerService controller,
			long startPosition = 0, int length = 0 )
		{
			EnsureSuccessful( info );
			var value = RestApiTools.GetCacheItem( controller, info.PrimaryUrl, startPosition, length );
			if ( value == null )
				throw new Exception( SR.ResultCacheEmpty );

			return value;
		}

		internal static bool JobIsAccepted(this JobResultInfo jobResult)
		{
			// True only for the two states that WaitForJobFinish waits through, meaning the job is
			// not finished yet.
			return jobResult.Status == JournalEntryStatus.NotScheduled ||
			       jobResult.Status == JournalEntryStatus.Pending;
		}

		internal static bool JobIsAccepted(this ScheduledTaskResultInfo jobResult)
		{
			return jobResult.Status == JournalEntryStatus.NotScheduled ||
			       jobResult.Status == JournalEntryStatus.Pending;
		}

		#endregion //internal

		#region private

		private static void EnsureSuccessful(this RequestInfo info)
		{
			// For a failed request, exception details take precedence over the task fault, and a
			// generic error is thrown only when both are missing.
			if ( info.State == JournalEntryStatus.NotCompleted )
			{
				if ( info.Exception != null )
					throw new FaultException<ExceptionDetail>( info.Exception );
				if ( info.Fault != null )
					throw new FaultException<TaskFault>( info.Fault );
				throw new Exception( SR.UnknownTaskFault );
			}
			// A Scheduled status is reported to the caller as a cancelled request.
			if ( info.State == JournalEntryStatus.Scheduled )
				throw new Exception( SR.RequestWasCancelled );
			if ( info.State != JournalEntryStatus.Tasked )
				throw new Exception( SR.RequestJobWasNotAccomplished );
			if ( string.IsNullOrEmpty( info.PrimaryUrl ) )
				throw new Exception( SR.ResultCacheUrlEmpty );
		}

		#endregion //private
	}
}
