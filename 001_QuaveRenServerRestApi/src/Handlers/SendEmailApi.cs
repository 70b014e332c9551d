/*
 * Queues one-off email delivery of a report. A request is validated, the SMTP configuration is
 * probed, and a Once policy plus a journal entry sharing a fresh accession code are inserted
 * through the controller service. The job carries a single task that either renders the report
 * with the supplied parameters or exports an already produced document when a DocumentId is given.
 * Link and attachment deliveries get different cache expirations from app settings. A separate GET
 * endpoint waits on the queued job by its request id and answers with a status object.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using QuaveRen.Server.Caching;
using QuaveRen.Server.Configuration;
using ConfigurationSection = QuaveRen.Server.Configuration.ConfigurationSection;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Errors;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using Job = QuaveRen.Server.Remoting.Controller.Job;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Scheduling;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.Extensions;
using Microsoft.Owin;
using Owin.Routing;
using TeslaDb.Common;
using TeslaDb.Server;

namespace QuaveRen.Server.RestApi.Handlers
{
    /// <summary>
    /// Provides sending report documents via email.
    /// </summary>
    [RoutePrefix("api")]
    internal class SendEmailApi : BaseJobApi
    {
        /// <summary>
        /// The controller service receives the policy and journal entry; the configuration supplies
        /// the email section used to probe SMTP settings.
        /// </summary>
        private IControllerService _controller;
        private IConfiguration _configuration;
        private const string sendEmail = "-sendemail";

        /// <summary>
        /// Initializes a new instance of the <see cref="SendEmailApi"/> class.
        /// </summary>
        /// <param name="owinContext">The owin context.</param>
        /// <param name="controller">The controller service.</param>
        /// <param name="configuration">Instance of configuration service.</param>
        /// <param name="jobFacade">Instance of the <see cref="IJobFacade"/>.</param>
        public SendEmailApi(IOwinContext owinContext, IControllerService controller, IConfiguration configuration, IJobFacade jobFacade)
            : base(owinContext, jobFacade)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            _controller = controller;
            _configuration = configuration;
        }

        /// <summary>
        /// Sends a report document via email.
        /// </summary>
        /// <param name="reportId">Id of the report to send.</param>
        /// <param name="settings">Sending email params.</param>
        /// <returns>Created <see cref="Guid"/> request id.</returns>
        [Route("/reports/jobs/{id}/emailRequests"), HttpPost]
        public object SendDocumentEmail([FromRoute("id")]string reportId, [MapJson]ReportEmailSendingSettings settings)
        {
            // Both routes share one implementation; this one only maps the newer URL onto it.
            return SendDocumentEmailLegacy(reportId, settings);
        }

        /// <summary>
        /// Sends a report document via email.
        /// It is a legacy route, obsolete, shouldn't be used in new clients.
        /// Use the same method from the '/reports/jobs/{id}/emailRequests' route.
        /// </summary>
        /// <param name="reportId">Id of the report to send.</param>
        /// <param name="settings">Sending email params.</param>
        /// <returns>Created <see cref="Guid"/> request id.</returns>
        [Route("/reports/{id}/emailRequests"), HttpPost]
        public object SendDocumentEmailLegacy([FromRoute("id")]string reportId, [MapJson]ReportEmailSendingSettings settings)
        {
            // Distribution and DocumentFormat are both required before anything is checked or
            // created.
            if (settings.Distribution == null)
            {
                throw new InvalidRequestException("Distribution type is required");
            }

            if (settings.DocumentFormat == null)
            {
                throw new InvalidRequestException("DocumentFormat is required");
            }

            // SMTP settings are checked before any policy or job exists, so a bad configuration
            // leaves nothing queued.
            CheckSmtpSettings();

            // An explicit policy name from the request wins; otherwise the localized default is
            // used.
            var policyName = settings.SendEmailPolicyName ?? SR.SendEmailPolicyName;
            var policy = CreatePolicy(reportId, settings.Distribution, policyName);
            // The same accession code is put on the policy's journal template and on the journal
            // entry inserted below, which ties the two together.
            var accessionCode = Guid.NewGuid() + "-sendemail";
            var job = CreateMailingJob(reportId, settings.DocumentFormat, settings.ReportParameters, settings.DocumentId);
            policy.JournalEntry = new JournalEntryTemplate
            {
                AccessionCode = accessionCode,
                Priority = JournalEntryPriority.Low,
                Job = job
            };

            // The policy is inserted first, then the journal entry scheduled for the current local
            // time; that entry's Id is the request id returned to the caller.
            _controller.InsertPolicy(AuthToken, policy);
            var result = _controller.InsertJournalEntry(new JournalEntry
            {
                AccessionCode = accessionCode,
                Job = job,
                ScheduledTime = DateTime.Now
            });

            return new {Id = result.Id};
        }

        /// <summary>
        /// Gets response status for a report if complete.
        /// </summary>
        /// <param name="requestId">Report sending request id.</param>
        /// <param name="timeout">Wait for job timeout.</param>
        [HttpGet]
        [Route("reports/jobs/emailRequests/{requestId}")]
        public async System.Threading.Tasks.Task GetMailResult(Guid requestId, int? timeout)
        {
            // Delegates waiting and the optional timeout to the base class, passing
            // GetMailJobResult to shape the response.
            await WaitForJob(requestId, timeout, GetMailJobResult);
        }

        /// <summary>
        /// The returned object always carries the Completed status and does not read anything from
        /// r.
        /// </summary>
        private static object GetMailJobResult(JobResult r)
        {
            return new
            {
                Status = JournalEntryStatus.Completed.ToString()
            };
        }

        private static Policy CreatePolicy(string reportId, EMailDistribution distribution, string policyName)
        {
            // Expiration strings are TimeSpan text: the link default "2.0:00:00" is two days, the
            // attachment default "2:00:00" is two hours; an unparsable setting makes
            // TimeSpan.Parse throw.
            var emailTtl = distribution.AsLink ?
                TimeSpan.Parse(ConfigurationManager.AppSettings.Get("EmailSending.LinkExpiration") ?? "2.0:00:00") :
                TimeSpan.Parse(ConfigurationManager.AppSettings.Get("EmailSending.AttachmentExpiration") ?? "2:00:00");

            var policy = new Policy
            {
                PolicyType = PolicyType.Once,
                Id = Guid.Empty,
                TargetId = reportId,
                CachePolicy = new CachePolicy { Priority = CacheItemPriority.Default, 
                        AbsoluteExpirationAppendage = emailTtl },

                Distribution = distribution,
                Name = policyName
            };

            ((EMailDistribution)policy.Distribution).BaseUri = ResourceUrlBuilder.GetTemporaryResourceUrl();

            return policy;
        }

        private Job CreateMailingJob(string reportId, string documentFormat, ReportParameter[] parameters, string documentId)
        {
            // User context and tenant code are taken from the caller and passed only to the render
            // task.
            var context = OwinContext.GetUserInfo();
            // The report is loaded just to obtain its type and name; an unknown report id ends the
            // request with DocumentNotFoundException.
            var report = OwinContext.OpenDocumentSession(session =>
            {
                var document = session.Get<Report>((DocumentId)reportId);
                if (document == null)
                {
                    throw new DocumentNotFoundException("reports", (DocumentId)reportId);
                }

                return document;
            });

            var rendererType = report.Value.Type.ToRendererType();
            var reportName = report.Value.Name;

            ITaskDefinition task;

            // Without a DocumentId the report is rendered anew; with one, an existing document is
            // exported and the request parameters are not used.
            if (documentId == null)
            {
                task = new RenderReportTask
                {
                    ReportId = reportId,
                    Name = reportName,
                    ReportType = rendererType,
                    UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                    Extension = documentFormat,
                    UserContext = context.UserContext,
                    TenantCode = context.TenantCode
                };

                // Each supplied parameter is copied into a new ReportParameter from its name,
                // domain and values.
                if (parameters != null && parameters.Length > 0)
                {
                    ((RenderReportTask)task).Parameters.AddRange(parameters.Select(p => new ReportParameter(p.Name, p.Domain, p.Values)));
                }
            }
            else
            {
                task = new ExportDocumentTask
                {
                    DocumentId = documentId,
                    ReportId = reportId,
                    Name = reportName,
                    ReportType = rendererType,
                    UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
                    Extension = documentFormat
                };
            }

            var job = new Job
            {
                Tasks = new[]
                {
                    new Remoting.Controller.Task
                    {
                        // The task is stored as a property set, so the job carries its definition
                        // as data rather than as the task object.
                        Definition = task.GetProperties()
                    }
                }
            };

            return job;
        }

        /// <summary>
        /// Constructing SmtpService from the email section is the check; any exception it raises is
        /// replaced by an InvalidSmtpSettings error.
        /// </summary>
        private void CheckSmtpSettings()
        {
            try
            {
                new SmtpService(_configuration.Get(ConfigurationSection.Email));
            }
            catch
            {
                throw new ArsException("InvalidSmtpSettings", SR.SmtpSettingsNotProvided);
            }
        }

        /// <summary>
        /// Request body for both email routes, mapped from JSON; a null SendEmailPolicyName selects
        /// the default policy name.
        /// </summary>
        internal class ReportEmailSendingSettings
        {
            public EMailDistribution Distribution { get; set; }
            public ReportParameter[] ReportParameters { get; set; }
            public string DocumentFormat { get; set; }
            public string DocumentId { get; set; }
            public string SendEmailPolicyName { get; set; }
        }
    }
}
