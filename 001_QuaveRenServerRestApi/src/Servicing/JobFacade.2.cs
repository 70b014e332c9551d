/*
 * Handles job operations for the REST layer. It queues jobs as journal entries through the
 * controller service, waits on the journal watcher for them to finish, and returns their results
 * or slices of cached data. Chunked output is tracked in two phases: while a job is New or
 * Running, the chunk tracker actor is asked about a chunk, and once it is done, the chunk list is
 * read from an index resource cached beside the data. Counts are capped by the task's preview page
 * limit from the journal, and a static dictionary shared by all instances remembers the count at
 * which a request was stopped. When a finished job's cached data is gone, the job is queued again
 * and the new id comes back as a re-executed result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.ServiceModel;
using Akka.Actor;

using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;

using QuaveRen.Server.Configuration;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Remoting.Extensions;
using QuaveRen.Server.Remoting.Runner;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Servicing;
using TeslaDb.Common;
using QuaveRen.Server.RestApi.Akka;
using QuaveRen.Server.RestApi.Extensions;

namespace QuaveRen.Server.RestApi.Servicing
{
    internal sealed class JobFacade : IJobFacade
    {
        private readonly IControllerService _controller;
        private readonly IJournalWatcher _journalWatcher;
        private readonly IJournal _journal;
        private readonly ActorSelection _chunksTracker;
        private readonly IConfiguration _configuration;
        private readonly ISelsaLorFacility _selsaLorFacility;

        /// <summary>
        /// Maps a request id to the chunk count recorded the first time the tracker reported
        /// ChunkAvailableStopped for it. It is static, so every facade instance shares it, and
        /// every access goes through PageStoppedLock. Entries are removed only when a finished
        /// job's index is found missing from the cache.
        /// </summary>
        private readonly static Dictionary<Guid, int> PageStopped = new Dictionary<Guid, int>();
        private readonly static object PageStoppedLock = new object();

        public JobFacade(QuaveRen.Server.Servicing.IServiceProvider serviceContainer)
        {
            _controller = serviceContainer.Get<IControllerService>();
            _journalWatcher = serviceContainer.Get<IJournalWatcher>();
            _journal = serviceContainer.Get<IJournal>();
            // The chunk tracker is selected from the same facility's actor system, so Ask calls go
            // to the tracker running alongside the renderer.
            _chunksTracker = ArsActors.SelectChunkTracker(serviceContainer.Get<ISelsaLorFacility>().ActorSystem);
            _configuration = serviceContainer.Get<IConfiguration>();
            _selsaLorFacility = serviceContainer.Get<ISelsaLorFacility>();
        }

        /// <summary>
        /// Parses a cached index resource with one chunk per line, written as a position and a
        /// length separated by a space. It wraps a single StreamReader and is meant for one pass
        /// per instance.
        /// </summary>
        class IndexReader : IDisposable
        {
            private readonly StreamReader _reader;

            public IndexReader(Stream stream)
            {
                if (stream == null)
                    throw new ArgumentNullException("stream");

                _reader = new StreamReader(stream);
            }

            /// <summary>
            /// Returns null for an empty index, which the NoMoreChunks branch of
            /// WaitForProgressChange treats as an expired result.
            /// </summary>
            public ChunkInfo LastChunk
            {
                get { return ReadChunks().LastOrDefault(); }
            }

            /// <summary>
            /// The index is zero-based over the lines, while ChunkInfo numbers are one-based.
            /// ReadToChunk(0) yields the chunk numbered 1. A position past the last line makes
            /// ElementAt throw ArgumentOutOfRangeException, which GetCachedChunkInfo turns into
            /// NoPage.
            /// </summary>
            public ChunkInfo ReadToChunk(int index)
            {
                return ReadChunks().ElementAt(index);
            }

            private IEnumerable<ChunkInfo> ReadChunks()
            {
                var i = 0;
                string line;
                while ((line = _reader.ReadLine()) != null)
                {
                    ++i;

                    // The split is capped at two parts, so the line "1024 512" gives a position of
                    // 1024 and a length of 512. A line that is not two integers makes Parse throw.
                    var values = line.Split(new[] { ' ', }, 2);
                    var posotion = long.Parse(values[0]);
                    var length = int.Parse(values[1]);

                    yield return new ChunkInfo(i, posotion, length);
                }
            }

            public void Dispose()
            {
                _reader.Dispose();
            }
        }

        #region IJobFacade implementation

        public JournalEntryHandle StartJob(ITaskDefinition task, bool useCache, JobEntryPriority jobEntryPriority)
        {
            _controller.CheckLicense();
            // The license check runs before anything is queued, so an unlicensed call inserts
            // nothing. Passing useCache selects MergePolicy.Use; otherwise the policy is None.
            return CreateJobEntry(task, useCache ? MergePolicy.Use : MergePolicy.None, jobEntryPriority);
        }

        public void CancelJob(Guid requestId)
        {
            // The entry is looked up by id only, so an empty accession code is passed.
            _controller.DeleteJournalEntry(new JournalEntryHandle { Id = requestId, AccessionCode = string.Empty});
        }

        public async Task<RequestResult<JobResult>> WaitForJobResult(Guid requestId, TimeSpan timeout)
        {
            // A timeout is reported as a result rather than thrown. Only after the wait does the
            // code fetch the entry and validate its status.
            var waitingResult = await _journalWatcher.WaitForJobFinish(requestId).WaitWithTimeout(timeout);
            if (waitingResult.IsTimeout)
                return RequestResult.CreateTimeout<JobResult>(requestId);

            if (waitingResult.Value == JournalEntryStatus.NotFound)
                throw new DocumentNotFoundException($"The job with id '{requestId}' is not found.");

            var jobEntry = GetJournalEntry(requestId);
            CheckForErrors(jobEntry);
            var uri = GetPrimaryUri(jobEntry);
            var documentId = GetDocumentId(jobEntry);
            // A primary URL with no cache item means the result has expired. If the URL carries an
            // accession parameter, the job is queued again, and the caller gets the new id in
            // place of data.
            var cacheItem = uri == null ? null : _controller.GetCacheItem(uri);
            if (cacheItem == null && uri != null)
            {
                var accession = uri.GetParamFromUrl("accession");
                if (accession != null)
                    return RequestResult.CreateReexecuted<JobResult>(ReexecuteJob(accession));
            }

            var result = RequestResult.Create(requestId, new JobResult
            {
                PrimaryUrl = uri,
                CacheValue = cacheItem,
                TaskResult = jobEntry.Details.IfNotNull(d => d.Result),
                DocumentId = documentId
            });
            return result;
        }

        public async Task<RequestResult<ChunkedResourceProgress>> WaitForProgressChange(
            Guid requestId, string resourceName, TimeSpan timeout)
        {
            // A null status means the tracker Ask timed out, so the caller gets a timeout result.
            ChunkStatus chunkAvailability = await GetChunkStatus(requestId, resourceName, timeout: timeout);
            if (chunkAvailability == null)
                return RequestResult.CreateTimeout<ChunkedResourceProgress>(requestId);

            var chunkAvailable = chunkAvailability as ChunkAvailable;
            if (chunkAvailable != null)
            {
                // The tracker reports a zero-based index, so adding one turns it into a count:
                // index 4 means 5 chunks are written.
                int chunkIndex = chunkAvailable.ChunkIndex + 1;
                var reachedLimit = GetChunksIndexWithLimit(requestId, ref chunkIndex);
                // Once the count passes the preview limit, rendering is cancelled. For example,
                // with a limit of 3 a count of 5 is clamped to 3, and the render for this request
                // stops.
                if (reachedLimit)
                    _selsaLorFacility.CancelRender(requestId);
                var chunksProgress = new ChunkedResourceProgress(chunkIndex, isAllChunksWritten: false, isBudgetReached: reachedLimit);

                return RequestResult.Create(requestId, chunksProgress);
            }

            var noMoreChunks = chunkAvailability as NoMoreChunks;
            if (noMoreChunks != null)
            {
                // NoMoreChunks can arrive while the job is still finishing, so the code waits for
                // the journal to mark the job done before reading the cached index.
                var waitingResult = await _journalWatcher.WaitForJobFinish(requestId).WaitWithTimeout(timeout);

                if (waitingResult.IsTimeout)
                    return RequestResult.CreateTimeout<ChunkedResourceProgress>(requestId);

                var jobEntry = GetJournalEntry(requestId);
                CheckForErrors(jobEntry);

                var uri = GetPrimaryUri(jobEntry);
                var salt = uri.GetParamFromUrl("Salt");
                var chunkInfo = GetCachedChunkInfo(salt, resourceName);
                // With no cached index the result has expired, so the stored stop count is dropped
                // before the error is thrown.
                if (chunkInfo == null)
                {
                    lock (PageStoppedLock)
                    {
                        if (PageStopped.ContainsKey(requestId))
                            PageStopped.Remove(requestId);
                    }

                    throw new ArsException("DocumentNotInCache", "Job result has expired");
                }

                // The last index entry's one-based number equals the total number of chunks
                // written.
                var totalPages = chunkInfo.Index;

                var previewPages = GetPreviewPagesFromTask(requestId);
                // The budget counts as reached if the total exceeds a positive preview limit, or
                // if the finished task result itself reports preview pages.
                var stopped = (previewPages > 0 && totalPages > previewPages) || GetPreviewPages(jobEntry) > 0;

                // A count stored when the request was stopped replaces the total read from the
                // index, and the result is then clamped to the preview limit.
                GetChunksIndex(requestId, ref totalPages);
                var chunksProgress = new ChunkedResourceProgress(totalPages, isAllChunksWritten: true, isBudgetReached: stopped);

                return RequestResult.Create(requestId, chunksProgress);
            }

            var chunkAvailableStopped = chunkAvailability as ChunkAvailableStopped;
            if (chunkAvailableStopped != null)
            {
                // The first stopped report fixes the count, and later reports for the same request
                // return that same count.
                int chunkIndex = UpdateChunkIndex(requestId, chunkAvailableStopped.ChunkIndex + 1);
                var chunksProgress = new ChunkedResourceProgress(chunkIndex, isAllChunksWritten: false, isBudgetReached: true);
                return RequestResult.Create(requestId, chunksProgress);
            }

            throw new InvalidOperationException("Unexpected chunk status");
        }

        /// <summary>
        /// Loads the stored stop count into chunkIndex when one exists, then applies the preview
        /// limit. It returns whether a stored count was found, not whether the limit was hit. The
        /// clamp runs outside the lock because it queries the journal.
        /// </summary>
        private bool GetChunksIndex(Guid requestId, ref int chunkIndex)
        {
            bool exists;
            lock (PageStoppedLock)
            {
                exists = PageStopped.ContainsKey(requestId);
                if (exists)
                {
                    chunkIndex = PageStopped[requestId];
                }
            }
            GetChunksIndexWithLimit(requestId, ref chunkIndex);
            return exists;
        }

        /// <summary>
        /// A preview limit of zero or less means no limit. With a limit of 10, an index of 12
        /// becomes 10 and returns true, while 10 stays 10 and returns false.
        /// </summary>
        private bool GetChunksIndexWithLimit(Guid requestId, ref int chunkIndex)
        {
            int totalPages = GetPreviewPagesFromTask(requestId);
            var reachedLimit = totalPages > 0 && chunkIndex > totalPages;

            if (reachedLimit)
            {
                chunkIndex = totalPages;
            }

            return reachedLimit;
        }

        private int GetPreviewPagesFromTask(Guid requestId)
        {
            return _journal.Select(new JournalEntryPreviewPages(requestId));
        }

        /// <summary>
        /// GetChunksIndex takes PageStoppedLock again while this method holds it. C# lock is
        /// reentrant on the same thread, so the check and the insert happen as one step.
        /// </summary>
        private int UpdateChunkIndex(Guid requestId, int chunkIndex)
        {
            lock (PageStoppedLock)
            {
                if (GetChunksIndex(requestId, ref chunkIndex))
                    chunkIndex = PageStopped[requestId];
                else
                    PageStopped[requestId] = chunkIndex;
                return chunkIndex;
            }
        }

        /// <summary>
        /// This variant never re-queues the job. When the cached result has expired, it returns the
        /// supplied default value instead; any other ArsException propagates.
        /// </summary>
        public async Task<RequestResult<CacheValue>> GetChunk(
            Guid requestId, string resourceName, int chunkIndex, TimeSpan timeout, CacheValue defaultCacheValue)
        {
            try
            {
                return await GetChunk(requestId, resourceName, chunkIndex, timeout, noReexecute: true);
            }
            catch (ArsException ex)
            {
                if (ex.ErrorCode != "DocumentNotInCache")
                    throw;
                return RequestResult.Create(defaultCacheValue);
            }
        }

        /// <summary>
        /// Returns the bytes of one chunk: live from the tracker's cache key while the job runs,
        /// and from the cached index once the job is done. When noReexecute is false, a missing or
        /// preview-stopped result makes the job run again.
        /// </summary>
        public async Task<RequestResult<CacheValue>> GetChunk(Guid requestId, string resourceName, int chunkIndex,
                                                         TimeSpan timeout, bool noReexecute = false)
        {
            // An index above a positive preview limit is rejected before the tracker is asked.
            if (GetChunksIndexWithLimit(requestId, ref chunkIndex))
                throw new ArsException("NoPage", "The requested page does not exists");

            ChunkStatus chunkAvailability =
                await GetChunkStatus(requestId, resourceName, chunkIndex: chunkIndex, timeout: timeout);

            if (chunkAvailability == null)
                return RequestResult.CreateTimeout<CacheValue>(requestId);

            var chunkAvailable = chunkAvailability as ChunkAvailable;
            if (chunkAvailable != null)
                return RequestResult.Create(
                    requestId, _controller.GetCacheItemByKey(chunkAvailable.CacheKey, chunkAvailable.StartPosition, chunkAvailable.Length));

            var noMoreChunks = chunkAvailability as NoMoreChunks;
            if (noMoreChunks != null)
            {
                var waitingResult = await _journalWatcher.WaitForJobFinish(requestId).WaitWithTimeout(timeout);
                if (waitingResult.IsTimeout)
                    return RequestResult.CreateTimeout<CacheValue>(requestId);

                var jobEntry = GetJournalEntry(requestId);
                CheckForErrors(jobEntry);

                var uri = GetPrimaryUri(jobEntry);
                var salt = uri.GetParamFromUrl("Salt");

                // The index entry at chunkIndex supplies the position and length inside the named
                // cache item for this job's salt.
                var cacheValue = GetCachedChunkInfo(salt, resourceName, chunkIndex).IfNotNull(
                    chunkInfo => _controller.GetCacheItemByName(salt, resourceName, chunkInfo.Position, (int)chunkInfo.Length));
                if (cacheValue == null && noReexecute)
                    throw new ArsException("DocumentNotInCache", "Job result has expired");

                // A finished result that reports preview pages is treated as incomplete, so even a
                // cached chunk leads to re-execution.
                var isStopped = (jobEntry.Details.Result as TaskResult).IfNotNull(t => t.PreviewPages > 0);

                return cacheValue != null && !isStopped
                           ? RequestResult.Create(requestId, cacheValue)
                           : RequestResult.CreateReexecuted<CacheValue>(ReexecuteJob(jobEntry.AccessionCode));
            }

            var chunkAvailableStopped = chunkAvailability as ChunkAvailableStopped;
            if (chunkAvailableStopped != null)
                return RequestResult.Create(
                    requestId, _controller.GetCacheItemByKey(
                        chunkAvailableStopped.CacheKey, chunkAvailableStopped.StartPosition, chunkAvailableStopped.Length));

            throw new InvalidOperationException("Unexpected chunk status");
        }

        /// <summary>
        /// Reads the "&lt;resourceName&gt;_index" cache item under the job's salt, fetched with
        /// position and length 0. With no chunkIndex it returns the last entry; otherwise it
        /// returns the entry at that zero-based position. A missing index item gives null.
        /// </summary>
        private ChunkInfo GetCachedChunkInfo(string salt, string resourceName, int? chunkIndex = null)
        {
            var index = _controller.GetCacheItemByName(salt, resourceName + "_index", 0, 0);
            if (index == null)
                return null;

            try
            {
                using (var reader = new IndexReader(index.Value))
                {
                    return chunkIndex != null ? reader.ReadToChunk(chunkIndex.Value) : reader.LastChunk;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                throw new ArsException("NoPage", "The requested page does not exists");
            }
        }

        /// <summary>
        /// The result is cast with as, so a result that is not a TaskResult yields no URL.
        /// </summary>
        private static string GetPrimaryUri(IJournalEntry jobEntry)
        {
            return
                jobEntry.Details.IfNotNull(a => a.Result as TaskResult)
                        .IfNotNull(tr => tr.PrimaryUrl);
        }

        private static int GetPreviewPages(IJournalEntry jobEntry)
        {
            return
                jobEntry.Details.IfNotNull(a => a.Result as TaskResult)
                        .IfNotNull(tr => tr.PreviewPages);
        }

        /// <summary>
        /// Only a ReportTaskResult carries a snapshot id. Any other result type gives none.
        /// </summary>
        private static string GetDocumentId(IJournalEntry jobEntry)
        {
            return
                jobEntry.Details.IfNotNull(a => a.Result as ReportTaskResult)
                        .IfNotNull(tr => tr.SnapshotId);
        }

        /// <summary>
        /// Checks are ordered: Cancelled first, then Failed, which rethrows a TaskFault as a typed
        /// FaultException when one is attached, then any other status that is not Finished.
        /// </summary>
        private static void CheckForErrors(IJournalEntry jobEntry)
        {
            if (JournalEntryStatus.Cancelled == jobEntry.Status)
                throw new ArsException("JobIsCancelled", SR.RequestWasCancelled);

            if (JournalEntryStatus.Failed == jobEntry.Status)
            {
                var result = jobEntry.Details.Result as TaskFault;
                if (null != result)
                    throw new FaultException<TaskFault>(result);

                throw new Exception(SR.UnknownTaskFault);
            }

            if (jobEntry.Status != JournalEntryStatus.Finished)
                throw new Exception(SR.RequestJobWasNotAccomplished);
        }

        /// <summary>
        /// Throws DocumentNotFoundException instead of returning null, so callers can use the entry
        /// directly.
        /// </summary>
        private IJournalEntry GetJournalEntry(Guid requestId)
        {
            var query = new SingleJournalEntryQuery<IJournalEntry>(requestId);

            var jobEntry = _journal.Select(query);

            if (jobEntry == null)
                throw new DocumentNotFoundException("jobs", requestId.ToString());

            return jobEntry;
        }

        private JournalEntryHandle CreateJobEntry(ITaskDefinition task, MergePolicy mergePolicy, JobEntryPriority priority)
        {
            // The job entry holds exactly one task and is scheduled at the current local time. Its
            // fields are copied into the data contract, which gets a fresh Guid as its id.
            var je = new JobEntry(string.Empty,
                                priority,
                                mergePolicy,
                                DateTime.Now,
                                new Job(new[] { task }));

            return _controller.InsertJournalEntry(new JournalEntry
            {
                Id = Guid.NewGuid(),
                AccessionCode = je.AccessionCode,
                Priority = je.Priority.ToDataContract(),
                MergePolicy = je.MergePolicy,
                ScheduledTime = je.ScheduledTime,
                Job = je.GetJob().ToDataContract()
            });
        }

        /// <summary>
        /// Looks up the original job by accession code and queues its first task again. It uses
        /// MergePolicy.None and Start priority, and returns the new entry's id for the re-executed
        /// result.
        /// </summary>
        private Guid ReexecuteJob(string accession)
        {
            var q = new JournalEntryJobQuery(accession);
            var job = _journal.Select(q);
            if (job == null)
                throw new Exception("Failed to get the result. Job is undefined.");
            var task = job.Tasks.FirstOrDefault();
            if (task == null)
                throw new Exception("Failed to get the result. Undefined task definition.");
            var h = CreateJobEntry(task, MergePolicy.None, JobEntryPriority.Start);
            return h.Id;
        }
        #endregion

        private async Task<ChunkStatus> GetChunkStatus(Guid requestId, string resourceName, int? chunkIndex = null, TimeSpan timeout = default(TimeSpan))
        {
            IJournalEntry jobEntry = GetJournalEntry(requestId);
            // Only New or Running entries are asked about, and any other status goes straight to
            // the cached-index path.
            if (jobEntry.Status != JournalEntryStatus.New && jobEntry.Status != JournalEntryStatus.Running)
                return new NoMoreChunks();

            var chunkStatus = AskChunkStatus(jobEntry.Details.TaskId, resourceName, chunkIndex, timeout);
            // The Ask races the job finishing. If the job finishes first, NoMoreChunks is
            // returned, so a caller never waits out the full timeout on a completed job.
            Task chunkStatusResult =
                await Task.WhenAny(chunkStatus, _journalWatcher.WaitForJobFinish(requestId));
            return chunkStatusResult == chunkStatus ? chunkStatus.Result : new NoMoreChunks();
        }

        /// <summary>
        /// Turns an Ask timeout into null, which callers report as a timeout result. A reply that
        /// is not a ChunkStatus fails the cast.
        /// </summary>
        private async Task<ChunkStatus> AskChunkStatus(Guid taskId, string resourceName, int? chunkIndex, TimeSpan timeout)
        {
            try
            {
                return
                    (ChunkStatus)
                    await _chunksTracker.Ask(new RequestChunkStatus(taskId, resourceName, chunkIndex), timeout);
            }
            catch (AskTimeoutException)
            {
            }
            return null;
        }
    }
}
