/*
 * Base for REST handlers that start jobs through the job facade, wait for their results and write
 * those results to the OWIN response. The StartJob overloads start one job, or one job per agent,
 * and may audit the job's accession code. They then wait with a timeout, in milliseconds, that is
 * 30000 unless one is given. Every path ends in WriteJobResult: a result marked as reexecuted or
 * timed out becomes 202 Accepted with the job id as JSON. Otherwise a handler turns the result
 * into JSON, a copied stream or a link.
 */
using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Remoting.Runner;
using QuaveRen.Server.RestApi.Servicing;
using Microsoft.Owin;

namespace QuaveRen.Server.RestApi.Handlers
{
internal abstract class BaseJobApi : BaseApi
{
    protected static readonly int InfiniteTimeout = -1;
    /// <summary>
    /// Milliseconds; used whenever an options or argument timeout is null.
    /// </summary>
    protected static readonly int DefaultTimeout = 30000;

    protected BaseJobApi(IOwinContext owinContext, IJobFacade jobFacade)
        : base(owinContext)
    {
        // All later members call JobFacade without checking it, so a null facade is refused here.
        if (jobFacade == null)
        {
            throw new ArgumentNullException("jobFacade");
        }

        JobFacade = jobFacade;
    }

    protected IJobFacade JobFacade { get; private set; }

    /// <summary>
    /// A null options argument is replaced by these defaults: no cache, normal priority, default
    /// timeout, no audit and no link.
    /// </summary>
    protected class JobOptions
    {
        public bool UseCache { get; set; }
        public bool Immediate { get; set; }
        public int? Timeout { get; set; }
        public AuditActionType? AuditAction { get; set; }
        public bool ReturnLink { get; set; }
        public JobEntryPriority Priority { get { return Immediate ? JobEntryPriority.Immediate : JobEntryPriority.Normal; } }
    }

    protected async Task StartJob(ITaskDefinition task, Func<JobResult, object> handler, JobOptions options)
    {
        options = options ?? new JobOptions();

        var jobHandle = JobFacade.StartJob(task, options.UseCache, options.Priority);
        // The audit is recorded right after the start and before the wait, so a job that later
        // times out is still audited.
        if (options.AuditAction != null)
        {
            AuditImpl.AuditAction(this.OwinContext, jobHandle.AccessionCode, options.AuditAction.Value);
        }

        var jobResult = await JobFacade.WaitForJobResult(jobHandle.Id, TimeSpan.FromMilliseconds(options.Timeout ?? BaseJobApi.DefaultTimeout));
        await WriteJobResult(jobResult, handler);
    }

    protected async Task StartJob(ITaskDefinition task, JobOptions options)
    {
        options = options ?? new JobOptions();

        var jobHandle = JobFacade.StartJob(task, options.UseCache, options.Priority);
        if (options.AuditAction != null)
        {
            AuditImpl.AuditAction(this.OwinContext, jobHandle.AccessionCode, options.AuditAction.Value);
        }

        // ReturnLink picks between writing the result's URL and streaming its cached content.
        await WaitForJob(jobHandle.Id, options.Timeout, options.ReturnLink);
    }

    protected async Task StartJob(Guid[] agentIds, Func<ITaskDefinition> taskProducer, Func<JobResult[], object> handler, JobOptions options)
    {
        options = options ?? new JobOptions();

        // Select is lazy, so no job starts until ToArray below enumerates it. Each agent gets a
        // fresh task limited to that agent: two agent ids start two jobs and yield two ids.
        var jobHandles = agentIds.Select(agentId =>
        {
            var task = taskProducer();
            task.AllowedAgents.Add(agentId);
            return JobFacade.StartJob(task, options.UseCache, options.Priority);
        });

        await WaitForJob(jobHandles.Select(a => a.Id).ToArray(), options.Timeout, handler);
    }

    protected async Task WaitForJob(Guid id, int? timeout, Func<JobResult, object> handler)
    {
        var result = await JobFacade.WaitForJobResult(id, TimeSpan.FromMilliseconds(timeout ?? BaseJobApi.DefaultTimeout));
        await WriteJobResult(result, handler);
    }

    protected async Task WaitForJob(Guid id, int? timeout, bool returnLink = false)
    {
        var result = await JobFacade.WaitForJobResult(id, TimeSpan.FromMilliseconds(timeout ?? BaseJobApi.DefaultTimeout));
        await WriteJobResult(result, async r =>
        {
            var run = Task.Run(() =>
            {
                // This branch writes only the URL text; it sets no status code or content type
                // here.
                if (returnLink)
                {
                    var response = this.OwinContext.Response.WriteAsync(r.PrimaryUrl);
                    response.Wait();
                    return response;
                }

                this.SetStatusCode(HttpStatusCode.OK);
                this.SetDocumentId(r);
                this.SetContentType(r.CacheValue);

                // The copy is blocked on inside Task.Run, so the outer await resumes only after
                // the body is fully written.
                var copy = r.CacheValue.Value.CopyToAsync(this.OwinContext.Response.Body);
                copy.Wait();
                return copy;
            });

            // This continuation runs whether the write completed or faulted, and in both branches,
            // so the cached stream is closed even when only the link was sent.
            await run.ContinueWith(t => r.CacheValue.Value.Close());
        });
    }

    protected async Task WaitForJob(Guid[] ids, int? timeout, Func<JobResult[], object> handler)
    {
        // The jobs are awaited concurrently. A TaskFault from one job becomes a result carrying
        // the fault detail, so that job's failure does not fail the whole batch.
        var tasks = ids.Select(async id =>
        {
            try
            {
                return await JobFacade.WaitForJobResult(id, TimeSpan.FromMilliseconds(timeout ?? BaseJobApi.DefaultTimeout));
            }
            catch (System.ServiceModel.FaultException<QuaveRen.Server.Implementation.TaskFault> ex)
            {
                return RequestResult.Create(id, new JobResult {TaskResult = ex.Detail});
            }
        });

        // WhenAll keeps the order of ids, so results line up with the agent order.
        var result = await Task.WhenAll(tasks);
        await WriteJobResult(result, handler);
    }

    protected async Task WriteJobResult<T>(RequestResult<T> result, Func<T, object> handler)
    {
        await this.WriteJobResult(result, async r =>
        {
            var value = handler(r);
            // A null value from the handler means nothing is written to the body.
            if (value != null)
            {
                await this.OwinContext.WriteJson(value);
            }
        });
    }

    protected async Task WriteJobResult<T>(RequestResult<T> result, Func<T, Stream> handler)
    {
        await this.WriteJobResult(result, async r =>
        {
            var stream = handler(r);
            if (stream == null)
            {
                return;
            }

            var task = Task.Run(() =>
            {
                var response = stream.CopyToAsync(this.OwinContext.Response.Body);
                response.Wait();
                return response;
            });

            await task.ContinueWith(t =>
            {
                // Only cache values own a stream that needs closing; other result types are left
                // alone.
                var v = r as CacheValue;
                if (v != null)
                {
                    v.Value.Close();
                }
            });
        });
    }

    protected async Task WriteJobResult<T>(RequestResult<T> result, Func<T, Task> handler)
    {
        // A timeout is treated like a reexecution, so the client gets the job id instead of a
        // result.
        bool Reexecuted(RequestResult<T> r) => r.Reexecuted || r.Timeout;

        if (Reexecuted(result))
        {
            this.OwinContext.Response.StatusCode = (int) HttpStatusCode.Accepted;
            await this.OwinContext.WriteJson(new { JobId = result.RequestId.ToString("D") });
        }
        else
        {
            await handler(result.Result);
        }
    }

    protected async Task WriteJobResult<T>(RequestResult<T>[] results, Func<T[], object> handler)
    {
        bool Reexecuted(RequestResult<T> r) => r.Reexecuted || r.Timeout;
        string JobId(RequestResult<T> r) => r.RequestId.ToString("D");
        T Result(RequestResult<T> r) => r.Result;

        // If any single result is reexecuted or timed out, the whole batch answers 202 with every
        // id, comma-joined, for example "a,b", even for jobs that finished.
        if (results.Any(Reexecuted))
        {
            this.OwinContext.Response.StatusCode = (int) HttpStatusCode.Accepted;
            var jobIds = results.Select(JobId).ToArray();
            await this.OwinContext.WriteJson(new {JobId = string.Join(",", jobIds) });
        }
        else
        {
            // Unlike the single-result overload, the handler's value is serialized even when it is
            // null.
            await this.OwinContext.WriteJson(handler(results.Select(Result).ToArray()));
        }
    }

    protected void SetContentType(CacheValue cacheItem)
    {
        // Falls back to application/octet-stream when no MimeType entry is obtained from the
        // metadata.
        OwinContext.Response.ContentType = cacheItem.MetaData.IfNotNull(a => a.Get("MimeType")) ?? "application/octet-stream";
    }

    protected void SetDocumentId(JobResult res)
    {
        if (!string.IsNullOrEmpty(res.DocumentId))
        {
            // Cross-origin browser scripts can read a custom header only when it is listed in this
            // header. Both headers are added only for a non-empty DocumentId.
            OwinContext.Response.Headers.Add("Access-Control-Expose-Headers", new[] { "X-ARS-DocumentId" });
            OwinContext.Response.Headers.Add("X-ARS-DocumentId", new[] { res.DocumentId });
        }
    }
}
}
