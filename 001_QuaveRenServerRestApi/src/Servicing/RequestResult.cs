/*
 * Describes the outcome of a served request. The static factories in RequestResult build a
 * RequestResult<T> that carries either a result or one of two flags, timeout or re-execution, and
 * in the flagged cases Result is left at default(T). JobResult is a separate mutable holder that
 * groups a URL, a task result, a cache value and a document id.
 */
namespace QuaveRen.Server.RestApi.Servicing
{
    using System;
    using QuaveRen.Server.Execution;
    using QuaveRen.Server.Remoting.Runner;
    
    internal static class RequestResult
    {
        // create
        public static RequestResult<T> Create<T>(T result)
        {
            return new RequestResult<T>(result, Guid.Empty, false, false);
        }

        public static RequestResult<T> Create<T>(Guid requestId, T res)
        {
            return new RequestResult<T>(res, requestId, false, false);
        }
        
        public static RequestResult<T> CreateReexecuted<T>(Guid request)
        {
            // Result is default(T) here, such as 0 for int or null for reference types, so callers
            // should check Reexecuted or Timeout before using it.
            return new RequestResult<T>(default(T), request, false, true);
        }

        public static RequestResult<T> CreateTimeout<T>(Guid requestId)
        {
            return new RequestResult<T>(default(T), requestId, true, false);
        }
    }
    
    internal sealed class RequestResult<T>
    {
        public Guid RequestId { get; private set; }
        public T Result { get; private set; }
        public bool Reexecuted { get; private set; }
        public bool Timeout { get; private set; }

        /// <summary>
        /// Timeout comes before reexecuted in the parameter list, which is the reverse of the
        /// property order, so swapping the two arguments in a factory would mislabel the outcome.
        /// </summary>
        internal RequestResult(T result, Guid requestId, bool timeout, bool reexecuted)
        {
            this.RequestId = requestId;
            this.Result = result;
            this.Timeout = timeout;
            this.Reexecuted = reexecuted;
        }
    }
    
    /// <summary>
    /// Unlike RequestResult&lt;T&gt;, every property here has a public setter, so an instance can
    /// be filled in step by step.
    /// </summary>
    internal sealed class JobResult
    {
        public string PrimaryUrl { get; set; }
        public ITaskResult TaskResult { get; set; }
        public CacheValue CacheValue { get; set; }
        public string DocumentId { get; set; }
    }
}
