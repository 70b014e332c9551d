/*
 * Queues model-generation work as a job and reports the journal status of a queued job, under the
 * api/models/generator prefix. GenerateNewModel asks ModelGeneratorApi to build a task for the
 * current user, wraps it in a one-task job entry, enqueues it, audits the action and answers 202
 * with the queue's request id. GetTaskStatus looks that id up in the journal and returns its
 * status, adding an error message only for failed entries. Both endpoints run the admin check
 * before touching the queue or journal.
 */
using System;
using System.Linq;
using System.Net;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.DesignerModels;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.ModelGenerator.Implementation;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Security;
using QuaveRen.Server.Utilities;
using Microsoft.Owin;
using Newtonsoft.Json;
using QuaveRen.Server.Remoting.Controller;
using Job = QuaveRen.Server.Implementation.Job;
using QuaveRen.Server.Journal;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/models/generator")]
    internal class ModelGeneratorLegacyApi : BaseApi
    {
        /// <summary>
        /// Every dependency is required: a null argument throws ArgumentNullException naming that
        /// parameter, before any property is assigned.
        /// </summary>
        public ModelGeneratorLegacyApi(IOwinContext owinContext, IControllerService controller, IJournalWatcher journalWatcher,
            IJobQueue jobQueue, IJournal journal, IGeneratorFactory generatorFactory)
            : base(owinContext)
        {
            if (controller == null)
                throw new ArgumentNullException("controller");
            if (journalWatcher == null)
                throw new ArgumentNullException("journalWatcher");
            if (jobQueue == null)
                throw new ArgumentNullException("jobQueue");
            if (journal == null)
                throw new ArgumentNullException("journal");
            if (generatorFactory == null)
                throw new ArgumentNullException("generatorFactory");

            Controller = controller;
            JournalWatcher = journalWatcher;
            JobQueue = jobQueue;
            Journal = journal;
            GeneratorFactory = generatorFactory;
        }

        /// <summary>
        /// Passes the base class's shared serializer settings through under the
        /// ResponseSerializerSettings attribute.
        /// </summary>
        [ResponseSerializerSettings]
        public static JsonSerializerSettings JsonSettings
        {
            get { return BaseJsonSettings; }
        }

        public IControllerService Controller { get; set; }
        public IJournalWatcher JournalWatcher { get; set; }
        public IJobQueue JobQueue { get; set; }
        public IJournal Journal { get; set; }
        public IGeneratorFactory GeneratorFactory { get; set; }

        [Route("/task")]
        [HttpPost]
        public object GenerateNewModel([MapJson]GenerateModelParameters parameters)
        {
            EnsureAdminUser();

            var task = ModelGeneratorApi.CreateGenerateModelTask(parameters, CurrentUser);
            // The entry gets a fresh random GUID string as its id, Normal priority, no merge
            // policy, the local current time and a job holding exactly this one task.
            var entry = new JobEntry(Guid.NewGuid().ToString(), JobEntryPriority.Normal, MergePolicy.None, DateTime.Now, new Job(new[] { task }));

            string userName;
            // The audit records the user name that Enqueue hands back, not CurrentUser, and uses
            // the enum's default value as the action type.
            var requestId = JobQueue.Enqueue(entry, out userName);
            AuditImpl.AuditAction(OwinContext, userName, default(AuditActionType));
            // 202 tells the client the job has only been queued; the returned request id is what
            // the status endpoint takes.
            SetStatusCode(HttpStatusCode.Accepted);

            return new NewJobResponse {RequestId = requestId};
        }

        /// <summary>
        /// Status is written as the enum name rather than its number, and Error is left out of the
        /// JSON when null, so a successful entry serializes as {"Status":"Success"}.
        /// </summary>
        public class StatusResponse
        {
            [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
            public JournalEntryStatus Status { get; set; }

            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public string Error { get; set; }
        }

        [Route("/task/{requestId}/status")]
        public StatusResponse GetTaskStatus(Guid requestId)
        {
            EnsureAdminUser();

            var status = Journal.Select(new JournalEntryStatusQuery(requestId));
            string error = null;

            // The details query runs only for Error entries; if it finds no record, Error stays
            // null and drops out of the response.
            if (status == JournalEntryStatus.Error)
            {
                var exceptionDetail = Journal.Select(new JournalEntryDetailsQuery(requestId));
                error = exceptionDetail == null ? null : exceptionDetail.Message;
            }

            return new StatusResponse { Status = status, Error = error};
        }
    }
}
