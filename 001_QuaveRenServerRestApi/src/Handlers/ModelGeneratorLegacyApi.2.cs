/*
 * Serves the older admin-only generator endpoints under api/models/generator, which queue a model
 * generation job directly and read its status from the journal. GenerateNewModel builds the task
 * with ModelGeneratorApi.CreateGenerateModelTask and wraps it in a one-task job entry. It then
 * enqueues that entry, audits the start and answers 202 with the request id. GetTaskStatus looks
 * that id up in the journal and adds the stored message when the status is Error.
 */
using System;
using System.Net;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Dispatching;
using QuaveRen.Server.RestApi.Servicing;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Owin.Routing;
using QuaveRen.Server.Execution;

namespace QuaveRen.Server.RestApi.Handlers
{
    [RoutePrefix("api/models/generator")]
    class ModelGeneratorLegacyApi : BaseApi
    {
        /// <summary>
        /// Every dependency is required, and a null one throws ArgumentNullException naming it.
        /// </summary>
        public ModelGeneratorLegacyApi(IOwinContext owinContext, IControllerService controller, IJournalWatcher journalWatcher, IJobQueue jobQueue, IJournal journal, IGeneratorFactory generatorFactory) : base(owinContext)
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

        [HttpPost]
        [Route("/task")]
        public object GenerateNewModel([MapJson] GenerateModelParameters parameters)
        {
            EnsureAdminUser();

            var task = ModelGeneratorApi.CreateGenerateModelTask(parameters, CurrentUser);
            // Each request gets a fresh Guid as its entry id, normal priority, a never-merge
            // policy and local time as its timestamp.
            var entry = new JobEntry(
                Guid.NewGuid().ToString(), JobEntryPriority.Normal, MergePolicy.Never, DateTime.Now, new Job(new[] { task }));
            string description;
            // Enqueue returns the request id that clients use for status polling, plus a
            // description that becomes the audit text.
            var requestId = JobQueue.Enqueue(entry, out description);
            AuditImpl.AuditAction(OwinContext, description, AuditActionType.Start);
            var response = new NewJobResponse { RequestId = requestId };
            // 202 Accepted signals that the job is queued, not that it has finished.
            SetStatusCode(HttpStatusCode.Accepted);
            return response;
        }

        [Route("/task/{requestId}/status")]
        public StatusResponse GetTaskStatus(Guid requestId)
        {
            EnsureAdminUser();
            var status = Journal.Select(new JournalEntryStatusQuery(requestId));
            string error = null;
            // Details are fetched only for failed entries; a missing details record leaves Error
            // null.
            if (status == JournalEntryStatus.Error)
            {
                var execInfo = Journal.Select(new JournalEntryDetailsQuery(requestId));
                error = execInfo?.Message;
            }
            return new StatusResponse { Status = status, Error = error };
        }

        public class StatusResponse
        {
            /// <summary>
            /// Serialized as the enum member name rather than its number.
            /// </summary>
            [JsonConverter(typeof(StringEnumConverter))]
            public JournalEntryStatus Status { get; set; }

            /// <summary>
            /// Present in the JSON even when null.
            /// </summary>
            [JsonProperty(NullValueHandling = NullValueHandling.Include)]
            public string Error { get; set; }
        }
    }

}
