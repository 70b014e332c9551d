using QuaveRen.Server.Configuration;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Remoting.Extensions;
using QuaveRen.Server.Remoting.Runner;
using QuaveRen.Server.RestApi.Akka;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Servicing;
using global::Akka.Actor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;
using Job = QuaveRen.Server.Implementation.Job;

namespace QuaveRen.Server.RestApi.Servicing
{
    /// <summary>
    /// This class coordinates journal entries, the chunk tracker actor and the cache to start jobs,
    /// report rendering progress with preview limits, and serve pages. When a cached result has
    /// expired, it re-runs the job.
    /// </summary>
    internal sealed class JobFacade : IJobFacade
    {
        public JobFacade(IServiceProvider serviceContainer)
        {
            _controller = serviceContainer.Get<IControllerService>();
            _journalWatcher = serviceContainer.Get<IJournalWatcher>();
            _journal = serviceContainer.Get<IJournal>();
            _chunksTracker = ArsActors.SelectChunkTracker(serviceContainer.Get<ISelsaLorFacility>().ActorSystem, null);
            _configuration = serviceContainer.Get<IConfiguration>();
            _selsaLorFacility = serviceContainer.Get<ISelsaLorFacility>();
        }

        public JournalEntryHandle StartJob(ITaskDefinition task, bool useCache, JobEntryPriority jobEntryPriority)
        {
            // Throws an exception if license is empty
            _controller.CheckLicense();

            // With caching allowed, an identical pending job can be merged. Otherwise a new job
            // always runs.
            var mergePolicy = useCache
                ? MergePolicy.MergeWithPending
                : MergePolicy.RunAlways;

            return CreateJobEntry(task, mergePolicy, jobEntryPriority);
        }

        public void CancelJob(Guid requestId)
        {
            // Only the id identifies the entry here; the accession code is left empty.
            _controller.DeleteJournalEntry(
                new JournalEntryHandle()
                {
                    Id = requestId,
                    AccessionCode = string.Empty
                });
        }

        public async Task<RequestResult<JobResult>> WaitForJobResult(Guid requestId, TimeSpan timeout)
        {
            // Wait for job completion
            var result = await _journalWatcher.WaitForJobFinish(requestId).WaitWithTimeout(timeout);

            if (result.IsTimeout)
            {
                // If we're here that means job execution timeout exceeded
                return RequestResult.CreateTimeout<JobResult>(requestId);
            }

            // A deleted entry is reported as not found, not as a failure.
            if (result.Value == JournalEntryStatus.Deleted)
            {
                // Getting non-existent report file in case if the request is not started
                // and the server fails to find this file.
                throw new TeslaDb.Common.DocumentNotFoundException($"The job with id '{requestId}' is not found.");
            }

            var entry = GetJournalEntry(requestId);
            CheckForErrors(entry);

            var taskResult = entry.Details.IfNotNull(details => details.Result);
            var primaryUri = GetPrimaryUri(entry);
            var documentId = GetDocumentId(entry);

            var cache = primaryUri != null ? RestApiTools.GetCacheItem(_controller, primaryUri, 0L, 0) : null;
            // In case when no documentId is passed into URL
            if (cache == null && primaryUri != null)
            {
                // When the primary result is no longer cached but its URL carries an accession,
                // the job is run again. The caller then receives the new request id instead of a
                // result.
                var accession = RestApiTools.GetParamFromUrl(primaryUri, "accession");
                // Maybe task is not added to the journal, try cloning
                if (accession != null)
                {
                    return RequestResult.CreateReexecuted<JobResult>(ReexecuteJob(accession));
                }
            }

            return RequestResult.Create<JobResult>(requestId, new JobResult()
            {
                PrimaryUrl = primaryUri,
                CacheValue = cache,
                DocumentId = documentId,
                TaskResult = taskResult,
            });
        }

        public async Task<RequestResult<ChunkedResourceProgress>> WaitForProgressChange(
            Guid requestId, string resourceName, TimeSpan timeout)
        {
            var chunkStatus = await GetChunkStatus(requestId, resourceName, timeout: timeout);
            if (chunkStatus == null) // Timeout waiting for status. Report with previous progress infor
            {
                return RequestResult.CreateTimeout<ChunkedResourceProgress>(requestId);
            }

            if (chunkStatus is ChunkAvailable available)
            {
                // ChunkIndex is 0-based, so adding 1 gives the number of pages rendered so far.
                // Chunk 4 reports 5 pages.
                var pageIndex = available.ChunkIndex + 1;
                bool limitExceed = GetPageIndexWithLimit(requestId, ref pageIndex);

                if (limitExceed)
                {
                    // Once progress passes the preview limit, the render is cancelled so the job
                    // does not produce pages beyond it.
                    _selsaLorFacility.CancelRender(requestId);
                }

                return RequestResult.Create(requestId, new ChunkedResourceProgress(pageIndex, false, limitExceed));
            }

            if (chunkStatus is NoMoreChunks)
            {
                // CheckForErrors throws for any status other than ExecutionSucceeded, so the
                // journal entry is read only after the finish signal or a timeout.
                var result = await _journalWatcher.WaitForJobFinish(requestId).WaitWithTimeout(timeout);
                if (result.IsTimeout)
                {
                    return RequestResult.CreateTimeout<ChunkedResourceProgress>(requestId);
                }

                var entry = GetJournalEntry(requestId);
                CheckForErrors(entry);
                
                // Now we can get actual number of rendered pages from index
                string salt = RestApiTools.GetParamFromUrl(GetPrimaryUri(entry), "Salt");
                var chunkInfo = GetCachedChunkInfo(salt, resourceName);
                if (chunkInfo == null)
                {
                    // The stop record is dropped before the expiry error, so a re-run starts
                    // without a stale stop page.
                    lock (PageStopped)
                    {
                        if (PageStopped.ContainsKey(requestId))
                        {
                            PageStopped.Remove(requestId);
                        }
                    }
                    throw new ArsException("DocumentNotInCache", "Job result has expired");
                }
                int pageIndex = chunkInfo.Index;

                // This job has preview property
                // If its result is not in cache, it means that the job was not canceled,
                // so we can apply preview limits to our answer
                int previewPages = GetPreviewPagesFromTask(requestId);
                // The count from the cached index is compared with the preview limit stored in the
                // journal.
                var limitExceed = previewPages > 0 && pageIndex > previewPages;
                if (!limitExceed)
                {
                    // Any finished result that carries preview pages reports the limit as
                    // exceeded, even when its page count is within the limit.
                    limitExceed = GetPreviewPages(entry) > 0;
                }

                // A stop position recorded earlier replaces the index count, and the result is
                // then clamped. The return value is not needed here.
                GetPageIndex(requestId, ref pageIndex);

                return RequestResult.Create(requestId, new ChunkedResourceProgress(pageIndex, true, limitExceed));
            }

            if (chunkStatus is ChunkAvailableStopped stopped)
            {
                int pageIndex = UpdateChunkIndex(requestId, stopped.ChunkIndex + 1);
                return RequestResult.Create(requestId, new ChunkedResourceProgress(pageIndex, false, true));
            }

            throw new InvalidOperationException("Unexpected chunk status");
        }

        private bool GetPageIndex(Guid requestId, ref int chunkIndex)
        {
            bool stopCached;
            lock (PageStopped)
            {
                stopCached = PageStopped.ContainsKey(requestId);
                if (stopCached)
                {
                    chunkIndex = PageStopped[requestId];
                }
            }

            GetPageIndexWithLimit(requestId, ref chunkIndex);
            
            return stopCached;
        }

        private bool GetPageIndexWithLimit(Guid requestId, ref int chunkIndex)
        {
            int previewPages = GetPreviewPagesFromTask(requestId);
            // A preview page count of 0 means no limit. An index equal to the limit is not
            // exceeded. With previewPages 10, an index of 12 is clamped to 10 and the method
            // returns true.
            bool limitExceed = previewPages > 0 && chunkIndex > previewPages;
            if (limitExceed)
            {
                chunkIndex = previewPages;
            }
            return limitExceed;
        }

        private int GetPreviewPagesFromTask(Guid requestId)
        {
            return _journal.Select(new JournalEntryPreviewPages(requestId));
        }

        private int UpdateChunkIndex(Guid requestId, int chunkIndex)
        {
            // The first stopped report for a request records its page, and later reports return
            // the recorded page. The recorded page replaces the value GetPageIndex clamped.
            lock (PageStopped)
            {
                if (GetPageIndex(requestId, ref chunkIndex))
                {
                    // This job is stopped already
                    // Check whether stop position is limited by previewPages 
                    chunkIndex = PageStopped[requestId];
                }
                else
                {
                    // Animations in Viewer stop positioning the report at the end of the report.
                    // Due to some delay, positioning can occur after the rendering is complete and we get the NoMoreChunks status.
                    // To fix the issue we store the stopping page number in RAM, so that we can return it on NoMoreChunks.
                    PageStopped[requestId] = chunkIndex;
                }
            }

            return chunkIndex;
        }

        public async Task<RequestResult<CacheValue>> GetChunk(
            Guid requestId, string resourceName, int chunkIndex, TimeSpan timeout, CacheValue defaultCacheValue)
        {
            try
            {
                // Passing true selects the bool overload with noReexecute set, so an expired
                // result raises DocumentNotInCache instead of starting a new job.
                return await GetChunk(requestId, resourceName, chunkIndex, timeout, true);
            }
            catch (ArsException exc)
            {
                // Other ArsExceptions, including NoPage, reach the caller unchanged.
                if (exc.ErrorCode != "DocumentNotInCache")
                {
                    throw;
                }

                return RequestResult.Create(defaultCacheValue);
            }
        }

        public async Task<RequestResult<CacheValue>> GetChunk(
            Guid requestId, string resourceName, int chunkIndex, TimeSpan timeout, bool noReexecute = false)
        {
            // Indexes above the preview limit are rejected before any waiting. The clamped ref
            // value is discarded because the method throws.
            if (GetPageIndexWithLimit(requestId, ref chunkIndex))
            {
                throw new ArsException("NoPage", "The requested page does not exists");
            }

            var chunkStatus = await GetChunkStatus(requestId, resourceName, chunkIndex, timeout);
            if (chunkStatus == null)
            {
                return RequestResult.CreateTimeout<CacheValue>(requestId);
            }

            if (chunkStatus is ChunkAvailable available)
            {
                return RequestResult.Create(requestId, RestApiTools.GetCacheItemByKey(_controller, available.CacheKey, available.StartPosition, available.Length));
            }

            if (chunkStatus is NoMoreChunks)
            {
                var result = await _journalWatcher.WaitForJobFinish(requestId).WaitWithTimeout(timeout);
                if (result.IsTimeout)
                {
                    return RequestResult.CreateTimeout<CacheValue>(requestId);
                }

                var entry = GetJournalEntry(requestId);
                CheckForErrors(entry);

                var salt = RestApiTools.GetParamFromUrl(GetPrimaryUri(entry), "Salt");

                var cacheValue = GetCachedChunkInfo(salt, resourceName, chunkIndex)
                    .IfNotNull(chunkInfo => RestApiTools.GetCacheItemByName(_controller, salt, resourceName, chunkInfo.Position, (int) chunkInfo.Length));

                if (cacheValue == null && noReexecute)
                {
                    throw new ArsException("DocumentNotInCache", "Job result has expired");
                }

                // When the result is not a TaskResult, this yields false and the result is treated
                // as non-preview.
                var isPreview = (entry.Details.Result as TaskResult).IfNotNull(tr => tr.PreviewPages > 0);

                // A preview result is never served from cache here; it always starts a re-run.
                // noReexecute only turns a cache miss into DocumentNotInCache, not a preview hit.
                return cacheValue != null && !isPreview
                    ? RequestResult.Create(requestId, cacheValue)
                    : RequestResult.CreateReexecuted<CacheValue>(ReexecuteJob(entry.AccessionCode));
            }

            if (chunkStatus is ChunkAvailableStopped stopped)
            {
                return RequestResult.Create(
                    requestId, 
                    RestApiTools.GetCacheItemByKey(_controller, stopped.CacheKey, stopped.StartPosition, stopped.Length));
            }

            throw new InvalidOperationException("Unexpected chunk status");
        }

        private ChunkInfo GetCachedChunkInfo(string salt, string resourceName, int? chunkIndex = null)
        {
            // The page index is stored next to the resource under the same salt, with "_index"
            // appended to its name. A missing index returns null, which callers report as an
            // expired result.
            CacheValue indexCache = RestApiTools.GetCacheItemByName(_controller, salt, $"{resourceName}_index", 0L, 0);
            if (indexCache == null)
            {
                return null;
            }

            try
            {
                using (var indexReader = new IndexReader(indexCache.Value))
                {
                    return chunkIndex.HasValue
                        ? indexReader.ReadToChunk(chunkIndex.Value)
                        : indexReader.LastChunk;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // A page past the end of the index is reported as NoPage rather than as an
                // argument error.
                throw new ArsException("NoPage", "The requested page does not exists");
            }
        }

        private class IndexReader : IDisposable
        {
            private readonly StreamReader _reader;
            public IndexReader(Stream stream)
            {
                if (stream == null)
                {
                    throw new ArgumentNullException(nameof(stream));
                }
                _reader = new StreamReader(stream);
            }

            /// <summary>
            /// An empty index yields null, which callers treat the same as a missing index.
            /// </summary>
            public ChunkInfo LastChunk => ReadChunks().LastOrDefault();

            public ChunkInfo ReadToChunk(int index)
            {
                // ElementAt throws ArgumentOutOfRangeException for a negative index or one past
                // the last line. GetCachedChunkInfo turns that into a NoPage error.
                return ReadChunks().ElementAt(index);
            }

            private IEnumerable<ChunkInfo> ReadChunks()
            {
                int index = 0;
                string line;
                while ((line = _reader.ReadLine()) != null)
                {
                    // format of index entry: "position length"
                    string[] entryParts = line.Split(new[] { ' ' }, 2);
                    long position = long.Parse(entryParts[0]);
                    int length = int.Parse(entryParts[1]);

                    // Pre-increment makes ChunkInfo.Index 1-based, while ReadToChunk looks entries
                    // up by 0-based position. For example, ReadToChunk(2) returns the third line
                    // with Index 3, and for a three-line index LastChunk.Index is 3, the page
                    // count.
                    yield return new ChunkInfo(++index, position, length);
                }
            }

            public void Dispose()
            {
                _reader.Dispose();
            }
        }

        private static string GetPrimaryUri(IJournalEntry jobEntry) =>
            jobEntry.Details
                .IfNotNull(a => a.Result as TaskResult)
                .IfNotNull(tr => tr.PrimaryUrl);

        private static int GetPreviewPages(IJournalEntry jobEntry) =>
            jobEntry.Details
                .IfNotNull(a => a.Result as TaskResult)
                .IfNotNull(tr => tr.PreviewPages);

        private static string GetDocumentId(IJournalEntry jobEntry) =>
            jobEntry.Details
                .IfNotNull(a => a.Result as ReportTaskResult)
                .IfNotNull(tr => tr.SnapshotId);

        private static void CheckForErrors(IJournalEntry jobEntry)
        {
            // The checks run in order: cancelled first, then failures. A TaskFault is rethrown as
            // a WCF FaultException so its details reach the client. Any status other than
            // ExecutionSucceeded, including still pending, then throws.
            if (JournalEntryStatus.Canceled == jobEntry.Status)
            {
                throw new ArsException("JobIsCancelled", SR.RequestWasCancelled);
            }

            if (JournalEntryStatus.ExecutionFailure == jobEntry.Status)
            {
                if (jobEntry.Details.Result is TaskFault tf)
                {
                    throw new FaultException<TaskFault>(tf);
                }

                throw new Exception(SR.UnknownTaskFault);
            }

            if (jobEntry.Status != JournalEntryStatus.ExecutionSucceeded)
            {
                throw new Exception(SR.RequestJobWasNotAccomplished);
            }
        }

        private IJournalEntry GetJournalEntry(Guid requestId)
        {
            var query = new SingleJournalEntryQuery<IJournalEntry>(requestId);
            var entry = _journal.Select(query);
            if (entry == null)
            {
                throw new TeslaDb.Common.DocumentNotFoundException("jobs", requestId.ToString());
            }

            return entry;
        }

        private JournalEntryHandle CreateJobEntry(
            ITaskDefinition task, MergePolicy mergePolicy, JobEntryPriority priority)
        {
            var entry = new JobEntry(
                string.Empty,
                priority,
                mergePolicy,
                DateTime.Now,
                new Job(new[] { task }));

            var request = new JournalEntry
            {
                Id = Guid.NewGuid(),
                AccessionCode = entry.AccessionCode,
                Priority = entry.Priority.ToDataContract(),
                MergePolicy = entry.MergePolicy,
                ScheduledTime = entry.ScheduledTime,
                Job = entry.GetJob().ToDataContract()
            };

            return _controller.InsertJournalEntry(request);
        }

        private Guid ReexecuteJob(string accession)
        {
            var query = new JournalEntryJobQuery(accession);
            var job = _journal.Select(query);
            if (job == null)
            {
                throw new Exception("Failed to get the result. Job is undefined.");
            }

            var task = job.Tasks.FirstOrDefault();
            if (task == null)
            {
                throw new Exception("Failed to get the result. Undefined task definition.");
            }

            // A re-run takes only the first task of the stored job. It always runs at high
            // priority and never merges with a pending job.
            return CreateJobEntry(task, MergePolicy.RunAlways, JobEntryPriority.High).Id;
        }

        private async Task<ChunkStatus> GetChunkStatus(Guid requestId, string resourceName, int? chunkIndex = null, TimeSpan timeout = default(TimeSpan))
        {
            var entry = GetJournalEntry(requestId);
            // Finished, failed, cancelled or deleted entries skip the chunk tracker entirely and
            // report NoMoreChunks.
            if (entry.Status != JournalEntryStatus.Pending &&
                entry.Status != JournalEntryStatus.InProgress)
            {
                return new NoMoreChunks();
            }

            var getChunkTask = AskChunkStatus(entry.Details.TaskId, resourceName, chunkIndex, timeout);
            var waitForJobFinish = _journalWatcher.WaitForJobFinish(requestId);

            // This races the tracker's answer against job completion. If the job finishes first,
            // the result is NoMoreChunks and the tracker request is left running.
            var completedTask = await Task.WhenAny(getChunkTask, waitForJobFinish);
            if (completedTask == getChunkTask)
            {
                // The task has already completed, so Result does not block here.
                return getChunkTask.Result;
            }

            return new NoMoreChunks();
        }

        private async Task<ChunkStatus> AskChunkStatus(Guid taskId, string resourceName, int? chunkIndex, TimeSpan timeout)
        {
            try
            {
                return await _chunksTracker
                   .Ask<ChunkStatus>(
                       new RequestChunkStatus(taskId, resourceName, chunkIndex), 
                       timeout: timeout);
            }
            catch (AskTimeoutException)
            {
                // Null signals a timeout to every caller, and each caller turns it into a timeout
                // result.
                return null;
            }
        }

        private readonly IControllerService _controller;
        private readonly IJournalWatcher _journalWatcher;
        private readonly IJournal _journal;
        private readonly ActorSelection _chunksTracker;
        private readonly IConfiguration _configuration;

        /// <summary>
        /// Keyed by request id, this holds the page at which rendering was reported stopped. It is
        /// static, so all facade instances share it. An entry is removed only when the cached index
        /// has expired.
        /// </summary>
        private static readonly Dictionary<Guid, int> PageStopped = new Dictionary<Guid, int>();

        private readonly ISelsaLorFacility _selsaLorFacility;
    }

    /// <summary>
    /// Represents a request to the job.
    /// </summary>
    internal static class RequestResult
    {
        /// <summary>
        /// Creates an instance of <see cref="RequestResult{T}"/> if the job is done.
        /// </summary>
        /// <param name="result">The job result.</param>
        /// <returns>A request result.</returns>
        public static RequestResult<T> Create<T>(T result)
        {
            return new RequestResult<T>(result, Guid.Empty, timeout: false, reexecuted: false);
        }

        /// <summary>
        /// Creates an instance of <see cref="RequestResult{T}"/> if the job is done.
        /// </summary>
        /// <param name="requestId">The id of the request which created the job.</param>
        /// <param name="res">The job result.</param>
        /// <returns>A request result.</returns>
        public static RequestResult<T> Create<T>(Guid requestId, T res)
        {
            return new RequestResult<T>(res, requestId, timeout: false, reexecuted: false);
        }

        /// <summary>
        /// Creates an instance of <see cref="RequestResult{T}"/> if the job is reexecuted.
        /// </summary>
        /// <param name="request">The id of the request which created the job.</param>
        /// <returns>A request result.</returns>
        public static RequestResult<T> CreateReexecuted<T>(Guid request)
        {
            return new RequestResult<T>(default(T), request, timeout: false, reexecuted: true);
        }

        /// <summary>
        /// Creates an instance of <see cref="RequestResult{T}"/> if the job is not done
        /// and its waiting time exceeded the timeout limit.
        /// </summary>
        /// <param name="requestId">The id of the request which created the job.</param>
        /// <returns>A request result.</returns>
        public static RequestResult<T> CreateTimeout<T>(Guid requestId)
        {
            return new RequestResult<T>(default(T), requestId, timeout: true, reexecuted: false);
        }
    }

    /// <summary>
    /// Represents a request to the job.
    /// </summary>
    /// <typeparam name="T">Type of the job result.</typeparam>
    internal sealed class RequestResult<T>
    {
        /// <summary>
        /// Gets request identifier.
        /// </summary>
        public Guid RequestId { get; private set; }

        /// <summary>
        /// Gets result for the request.
        /// </summary>
        public T Result { get; private set; }

        /// <summary>
        /// Gets a value that indicates whether the request is reexecuted.
        /// </summary>
        public bool Reexecuted { get; private set; }

        /// <summary>
        /// Gets a value that indicates whether the job is not done
        /// and its waiting time exceeded the timeout limit.
        /// </summary>
        public bool Timeout { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequestResult{T}" /> class.
        /// </summary>
        /// <param name="result">The job result.</param>
        /// <param name="requestId">The id of the request which created the job.</param>
        /// <param name="timeout">A flag that indicates whether the job wasn't completed and a wait
        /// for job execution was expired.</param>
        /// <param name="reexecuted">A flag that indicates whether the request is reexecuted.</param>
        internal RequestResult(T result, Guid requestId, bool timeout, bool reexecuted)
        {
            RequestId = requestId;
            Result = result;
            Timeout = timeout;
            Reexecuted = reexecuted;
        }
    }

    /// <summary>
    /// Represents a resource (document, attachment, report image or chart, etc.).
    /// </summary>
    internal sealed class JobResult
    {
        /// <summary>
        /// Gets or sets a resource name and its extension.
        /// </summary>
        public string PrimaryUrl { get; set; }

        /// <summary>
        /// Gets or sets a resource body.
        /// </summary>
        public ITaskResult TaskResult { get; set; }

        /// <summary>
        /// Gets or sets a value that should be cached.
        /// </summary>
        public CacheValue CacheValue { get; set; }

        /// <summary>
        /// Gets or sets a snapshot document id if available.
        /// </summary>
        public string DocumentId { get; set; }
    }
}
