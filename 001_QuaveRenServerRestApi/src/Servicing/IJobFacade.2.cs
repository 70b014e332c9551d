/*
 * Starts jobs from task definitions and then works with them by request Guid. Callers can cancel a
 * job, await its result, await progress on a named resource, or fetch that resource's chunks by
 * index, with each wait bounded by a timeout.
 */
using QuaveRen.Server.Execution;
using QuaveRen.Server.Journal;
using System;
using System.Threading.Tasks;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Remoting.Runner;

namespace QuaveRen.Server.RestApi.Servicing
{
	internal interface IJobFacade
	{
		/// <summary>
		/// Cache use is off and priority is Normal unless given.
		/// </summary>
		JournalEntryHandle StartJob(ITaskDefinition task, bool useCache = false,JobEntryPriority jobEntryPriority = JobEntryPriority.Normal);
		void CancelJob(Guid requestId);
		Task<RequestResult<JobResult>> WaitForJobResult(Guid requestId, TimeSpan timeout);
		Task<RequestResult<ChunkedResourceProgress>> WaitForProgressChange(Guid requestId, string resourceName, TimeSpan timeout);
		Task<RequestResult<CacheValue>> GetChunk(Guid requestId, string resourceName, int chunkIndex, TimeSpan timeout, bool noReexecute = false);
		/// <summary>
		/// Takes a fallback cache value in place of the noReexecute flag.
		/// </summary>
		Task<RequestResult<CacheValue>> GetChunk(Guid requestId, string resourceName, int chunkIndex, TimeSpan timeout, CacheValue defaultCacheValue);
	}
}
