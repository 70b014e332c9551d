/*
 * Job control keyed by request id: StartJob takes a task with optional caching and priority and
 * returns a journal handle. The other calls cancel by id or wait, up to a timeout, for the job
 * result, a named resource's progress change, or one chunk by index, either with a noReexecute
 * flag or with a default CacheValue.
 */
using System;
using System.Threading.Tasks;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Remoting.Runner;

namespace QuaveRen.Server.RestApi.Servicing
{
    internal interface IJobFacade
    {
        JournalEntryHandle StartJob(ITaskDefinition task, bool useCache = false, JobEntryPriority jobEntryPriority = JobEntryPriority.Normal);
        void CancelJob(Guid requestId);
        Task<RequestResult<JobResult>> WaitForJobResult(Guid requestId, TimeSpan timeout);
        Task<RequestResult<ChunkedResourceProgress>> WaitForProgressChange(Guid requestId, string resourceName, TimeSpan timeout);
        Task<RequestResult<CacheValue>> GetChunk(Guid requestId, string resourceName, int chunkIndex, TimeSpan timeout, bool noReexecute = false);
        Task<RequestResult<CacheValue>> GetChunk(Guid requestId, string resourceName, int chunkIndex, TimeSpan timeout, CacheValue defaultCacheValue);
    }
}
