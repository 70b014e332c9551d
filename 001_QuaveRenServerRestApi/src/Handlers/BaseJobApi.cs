/*
 * Runs report-rendering jobs through the job facade and turns their outcome into the HTTP
 * response. The StartJob overloads queue one job, or one job per agent, record an audit entry when
 * one is asked for, and hand off to WaitForJob. WaitForJob waits up to the given or default
 * timeout and passes the result to WriteJobResult. WriteJobResult either answers 202 Accepted with
 * the request id so the client can poll later, or lets a handler write JSON, a stream or the
 * cached document. JobOptions carries the caching, priority, timeout, audit and link settings
 * shared by these paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Common;
using QuaveRen.Server.Configuration;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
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
        /// Timeouts are in milliseconds, so the default wait is 30 seconds.
        /// </summary>
        protected static readonly int DefaultTimeout = 30 * 1000;

        protected BaseJobApi(IOwinContext owinContext, IJobFacade jobFacade) : base(owinContext)
        {
            if (jobFacade == null)
            {
                throw new ArgumentNullException("jobFacade");
            }

            this.JobFacade = jobFacade;
        }

        protected IJobFacade JobFacade { get; private set; }

        /// <summary>
        /// Starts the job for a given task with a given handler. 
        /// Manages auditing and timeout settings. 
        /// </summary>
        protected async Task StartJob(ITaskDefinition task, Func<JobResult, object> handler, JobOptions options)
        {
            // A null options object falls back to the defaults: no cache, Normal priority,
            // 30-second timeout, no audit and no link.
            options = options ?? new JobOptions();

            var p = JobFacade.StartJob(task, options.UseCache, options.Priority);
            if (options.AuditAction != null)
            {
                // The audit entry uses the accession code from the start handle, so it is written
                // right after the job is queued and before its result is awaited.
                AuditImpl.AuditAction(OwinContext, p.AccessionCode, options.AuditAction.Value);
            }

            RequestResult<JobResult> r = await JobFacade.WaitForJobResult(p.Id, TimeSpan.FromMilliseconds(options.Timeout ?? DefaultTimeout));
            await WriteJobResult(r, handler);
        }

        protected async Task StartJob(ITaskDefinition task, JobOptions options)
        {
            options = options ?? new JobOptions();

            var p = JobFacade.StartJob(task, options.UseCache, options.Priority);
            if (options.AuditAction != null)
            {
                AuditImpl.AuditAction(OwinContext, p.AccessionCode, options.AuditAction.Value);
            }

            await WaitForJob(p.Id, options.Timeout, options.ReturnLink);
        }

        /// <summary>
        /// Starts multiple jobs for a task and waits for results from each agent
        /// </summary>
        /// <param name="agentIds">The ids of the remote agents to execute the job</param>
        /// <param name="taskProducer">The task defintion producer. The producer must return new task defintion instances.</param>
        /// <param name="handler">The result callback</param>
        protected async Task StartJob(Guid[] agentIds, Func<ITaskDefinition> taskProducer, Func<JobResult[], object> handler, JobOptions options)
        {
            options = options ?? new JobOptions();

            // Select is lazy, so the jobs only start when the ToArray on the ids enumerates it;
            // enumerating handles a second time would queue every job again.
            var handles = agentIds.Select((agentId)=>
            {
                var task = taskProducer();
                // Each agent's task must be its own instance because AllowedAgents is changed
                // here; a shared instance would collect every agent id.
                task.AllowedAgents.Add(agentId);

                return JobFacade.StartJob(task, options.UseCache, options.Priority);
            });

            await WaitForJob(handles.Select(a => a.Id).ToArray(), options.Timeout, handler);
        }

        protected async Task WaitForJob(Guid id, int? timeout, Func<JobResult, object> handler)
        {
            RequestResult<JobResult> r = await JobFacade.WaitForJobResult(id, TimeSpan.FromMilliseconds(timeout ?? DefaultTimeout));
            await WriteJobResult(r, handler);
        }

        protected async Task WaitForJob(Guid id, int? timeout, bool returnLink = false)
        {
            RequestResult<JobResult> r = await JobFacade.WaitForJobResult(id, TimeSpan.FromMilliseconds(timeout ?? DefaultTimeout)); 
            // With returnLink only the job's primary URL is written as the body; otherwise the
            // response gets 200, the document id header, the content type and the cached content
            // copied in. The continuation closes the cached stream in both cases.
            await WriteJobResult(r, (JobResult sr) => Task.Run(() => 
                {
                    if (returnLink)
                    {
                        Task t = OwinContext.Response.WriteAsync(sr.PrimaryUrl);
                        t.Wait();
                        return t;
                    }

                    SetStatusCode(HttpStatusCode.OK);
                    SetDocumentId(sr);
                    SetContentType(sr.CacheValue);
                    Task tt = sr.CacheValue.Value.CopyToAsync(OwinContext.Response.Body);
                    tt.Wait();
                    return tt;
                }).ContinueWith(t=>sr.CacheValue.Value.Close()));
        }

        /// <summary>
        /// Waits for multiple job results and calls the given handler 
        /// </summary>
        protected async Task WaitForJob(Guid[] ids, int? timeout, Func<JobResult[], object> handler)
        {
            RequestResult<JobResult>[] r
                = await Task.WhenAll(ids.Select(async (id) =>
                {
                    try
                    {
                        return await JobFacade.WaitForJobResult(id, TimeSpan.FromMilliseconds(timeout ?? DefaultTimeout));
                    }
                    catch (FaultException<TaskFault> ex)
                    {
                        // A task fault from one agent becomes a result that carries the fault as
                        // its TaskResult, so one failing agent does not make Task.WhenAll throw
                        // and lose the other agents' results.
                        return RequestResult.Create(id, new JobResult { TaskResult = ex.Detail });
                    }

                }));

            await WriteJobResult(r, handler);
        }

        protected async Task WriteJobResult<T>(RequestResult<T> result, Func<T, object> handler)
        {
            // Adapts an object-returning handler to the Task-based overload; a null return writes
            // no body.
            await WriteJobResult(result, async (r) =>
            {
                object o = handler(r);
                if (o != null)
                    await OwinContext.WriteJson(o);
            });
        }

        protected async Task WriteJobResult<T>(RequestResult<T> result, Func<T, Stream> handler)
        {
            // A null stream writes nothing; otherwise the stream is copied to the response and the
            // cached value is closed afterwards when the result is a CacheValue.
            await WriteJobResult(result, async (r) =>
            {
                Stream stream = handler(r);
                if (stream != null)
                {
                    await Task.Run(() => 
                    {
                        Task t = stream.CopyToAsync(OwinContext.Response.Body);
                        t.Wait();
                        return t;
                    }).ContinueWith(t =>
                    {
                        (r as CacheValue)?.Value.Close();
                    });
                }
            });
        }

        protected async Task WriteJobResult<T>(RequestResult<T> result, Func<T, Task> handler)
        {
            // A re-executed or timed-out job has no result yet, so the handler is skipped and the
            // client gets 202 with the request id in hyphenated "D" form to ask for the result
            // later.
            if (result.Reexecuted || result.Timeout)
            {
                OwinContext.Response.StatusCode = (int)HttpStatusCode.Accepted;
                await OwinContext.WriteJson(new { requestId = result.RequestId.ToString("D") });
            }
            else
            {
                await handler(result.Result);
            }
        }

        protected async Task WriteJobResult<T>(RequestResult<T>[] results, Func<T[], object> handler)
        {
            // If even one job is still pending, the whole batch answers 202, and the ids of all
            // jobs are joined with commas, e.g. "id1,id2", in the order the ids were given.
            if (results.Any(r => r.Reexecuted || r.Timeout))
            {
                OwinContext.Response.StatusCode = (int)HttpStatusCode.Accepted;
                string[] reqIds = results.Select(r => r.RequestId.ToString("D")).ToArray();
                await OwinContext.WriteJson(new { requestId = string.Join(",", reqIds) });
            }
            else
            {
                T[] results2 = results.Select(r => r.Result).ToArray();
                await OwinContext.WriteJson(handler(results2));
            }
        }

        protected void SetContentType(CacheValue cacheItem)
        {
            // Uses the "MimeType" entry of the cache metadata and falls back to
            // application/octet-stream when that lookup yields null.
            OwinContext.Response.ContentType = cacheItem.MetaData.IfNotNull(a=>a.Get("MimeType")) ?? "application/octet-stream";
        }

        protected void SetDocumentId(JobResult res)
        {
            if (!string.IsNullOrEmpty(res.DocumentId))
            {
                // The custom header is listed in Access-Control-Expose-Headers so that browser
                // scripts making cross-origin requests are allowed to read it.
                this.OwinContext.Response.Headers.Add("Access-Control-Expose-Headers", new[] { "X-ARS-DocumentId" });
                this.OwinContext.Response.Headers.Add("X-ARS-DocumentId", new[] { res.DocumentId });
            }
        }

        protected class JobOptions
        {
            public bool UseCache { get; set; }

            public bool Immediate { get; set; }

            public int? Timeout { get; set; }

            public AuditActionType? AuditAction { get; set; }

            public bool ReturnLink { get; set; }

            public JobEntryPriority Priority
            {
                get
                {
                    // Immediate is the only input to the priority: true maps to Immediate and
                    // false to Normal.
                    return Immediate ? JobEntryPriority.Immediate : JobEntryPriority.Normal;
                }
            }
        }
    }
}
