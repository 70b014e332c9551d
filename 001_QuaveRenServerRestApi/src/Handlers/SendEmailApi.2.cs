/*
 * Accepts requests to email a report and queues them as background jobs. Two POST routes share one
 * handler. It checks the request body and the SMTP settings, then builds an email subscription
 * policy. It loads the report to build either a render task or an export task. It stores the
 * policy and then a journal entry, and both carry the same accession code. The new entry's id is
 * returned so the caller can later wait on the GET route for the outcome.
 */
namespace QuaveRen.Server.RestApi.Handlers
{
  using QuaveRen.Server.Caching;
  using QuaveRen.Server.Configuration;
  using QuaveRen.Server.Configuration.Extensions;
  using QuaveRen.Server.Documents;
  using QuaveRen.Server.Errors;
  using QuaveRen.Server.Execution;
  using QuaveRen.Server.Extensions;
  using QuaveRen.Server.Implementation;
  using QuaveRen.Server.Journal;
  using QuaveRen.Server.RestApi.Extensions;
  using QuaveRen.Server.RestApi.Resources;
  using QuaveRen.Server.RestApi.Servicing;
  using QuaveRen.Server.Remoting.Controller;
  using Microsoft.Owin;
  using Owin.Routing;
  using System;
  using System.Linq;
  using QuaveRen.Server.Scheduling;
  using QuaveRen.Server.Servicing;
  using TeslaDb.Server;
  using TeslaDb.Common;

  [RoutePrefix("api")]
  internal class SendEmailApi : BaseJobApi
  {
    /// <summary>
    /// Suffix added to a fresh GUID to form each request's accession code.
    /// </summary>
    private const string sendEmail = "-sendemail";
    private readonly IControllerService _controller;
    private readonly IConfiguration _configuration;

    public SendEmailApi(IOwinContext owinContext, IControllerService controller, IConfiguration configuration, IJobFacade jobFacade)
    : base(owinContext, jobFacade)
    {
      if (controller == null) throw new ArgumentNullException("controller");
      if (configuration == null) throw new ArgumentNullException(nameof(configuration));

      _controller = controller;
      _configuration = configuration;
    }

    /// <summary>
    /// Newer route that simply delegates to the legacy handler, so both routes behave the same.
    /// </summary>
    [Route("/reports/jobs/{id}/emailRequests")]
    [HttpPost]
    public object SendDocumentEmail([FromRoute("id")]string reportId, [MapJson]ReportEmailSendingSettings settings)
    {
      return this.SendDocumentEmailLegacy(reportId, settings);
    }

    [HttpPost]
    [Route("/reports/{id}/emailRequests")]
    public object SendDocumentEmailLegacy([FromRoute("id")]string reportId, [MapJson]ReportEmailSendingSettings settings)
    {
      // Distribution and DocumentFormat are checked before any SMTP or document lookup, so a
      // malformed body fails fast with an InvalidRequestException.
      if (settings.Distribution == null)
        throw new InvalidRequestException("Distribution type is required");

      if (settings.DocumentFormat == null)
        throw new InvalidRequestException("DocumentFormat is required");

      // Fails with ArsException before anything is stored if the SMTP configuration cannot build
      // an SmtpService.
      CheckSmtpSettings();
      // When the caller gives no policy name, the default comes from the SR resources.
      var policyName = settings.SendEmailPolicyName ?? SR.SendEmailPolicyName;
      var policy = CreatePolicy(reportId, settings.Distribution, policyName);

      // The same code is set on the policy's journal entry template and on the journal entry
      // inserted below, which ties the two records together.
      var accessionCode = Guid.NewGuid() + sendEmail;
      var job = CreateMailingJob(reportId, settings.DocumentFormat, settings.ReportParameters, settings.DocumentId);
      policy.JournalEntry = new JournalEntryTemplate
      {
        AccessionCode = accessionCode,
        Priority = JournalEntryPriority.High,
        Job = job
      };
      // The policy is inserted with the caller's AuthToken before the journal entry, which is
      // scheduled for the current local time.
      _controller.InsertPolicy(AuthToken, policy);
      var jeHandle = _controller.InsertJournalEntry(new JournalEntry { AccessionCode = accessionCode, Job = job, ScheduledTime = DateTime.Now });
      return new { RequestId = jeHandle.Id };
    }


    [HttpGet]
    [Route("reports/jobs/emailRequests/{requestId}")]
    public async System.Threading.Tasks.Task GetMailResult(Guid requestId, int? timeout)
    {
      // Waiting and any timeout handling are delegated to WaitForJob, with GetMailJobResult
      // mapping the finished job to the response body.
      await WaitForJob(requestId, timeout, GetMailJobResult);
    }

    private static object GetMailJobResult(JobResult r)
    {
      // The JobResult is not inspected, and the body always reports Completed.
      return new { Status = JournalEntryStatus.Completed.ToString() };
    }

    private static Policy CreatePolicy(string reportId, EMailDistribution distribution, string policyName)
    {
      // Link delivery defaults to "2.0:00:00", which TimeSpan parses as two days. Attachment
      // delivery defaults to "2:00:00", which is two hours. App settings override either value.
      var expirationalAppendage = distribution.AsLink
        ? TimeSpan.Parse(System.Configuration.ConfigurationManager.AppSettings.Get("EmailSending.LinkExpiration") ?? "2.0:00:00")
        : TimeSpan.Parse(System.Configuration.ConfigurationManager.AppSettings.Get("EmailSending.AttachmentExpiration") ?? "2:00:00");
      // The policy Id is Guid.Empty, and the cache entry is NotRemovable until its absolute
      // expiration is extended by the chosen span. The distribution's BaseUri is then set to the
      // temporary resource URL.
      var sendMailAction = new Policy
      {
        PolicyType = PolicyType.Subscription,
        Id = Guid.Empty,
        TargetId = reportId,
        CachePolicy = new CachePolicy { Priority = CacheItemPriority.NotRemovable, AbsoluteExpirationAppendage = expirationalAppendage},
        Distribution = distribution,
        Name = policyName
      };
      (sendMailAction.Distribution as EMailDistribution).BaseUri = ResourceUrlBuilder.GetTemporaryResourceUrl();
      return sendMailAction;
    }

    private Job CreateMailingJob(string reportId, string documentFormat, ReportParameter[] parameters, string documentId)
    {
      var userInfo = OwinContext.GetUserInfo();
      // The report is fetched inside a document session, and a missing id raises
      // DocumentNotFoundException("reports", id) before any task is built.
      var report = OwinContext.OpenDocumentSession(session =>
      {
        var doc = session.Get<Report>(reportId);
        if (doc == null) throw new DocumentNotFoundException("reports", reportId);
        return doc;
      });

      var reportType = report.Value.Type.ToRendererType();
      string reportName = report.Value.Name;

      ITaskDefinition task;
      // Without a DocumentId the report is rendered fresh, carrying the user context, tenant code
      // and parameters. With one, the existing document is exported and none of those are passed.
      if (documentId == null)
      {
        var renderTask = new RenderReportTask()
        {
          ReportId = reportId,
          Name = reportName,
          ReportType = reportType,
          UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
          Extension = documentFormat,
          UserContext = userInfo.UserContext,
          TenantCode = userInfo.TenantCode,
        };
        task = renderTask;

        // Each parameter is copied into a new ReportParameter. A null or empty array adds nothing.
        if (parameters != null && parameters.Length > 0)
          renderTask.Parameters.AddRange(parameters.Select(p => new ReportParameter(p.Name, p.Domain, p.Values)));
      }
      else
        task = new ExportDocumentTask
        {
          DocumentId = documentId,
          ReportId = reportId,
          Name = reportName,
          ReportType = reportType,
          UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
          Extension = documentFormat
        };

      // The job holds exactly one task, whose definition is the task's property set.
      return new Job { Tasks = new[] { new Remoting.Controller.Task { Definition = task.GetProperties() } } };
    }

    private void CheckSmtpSettings()
    {
      try
      {
        // The service instance is discarded. Any exception from reading or applying the SMTP
        // section is replaced by a single InvalidSmtpSettings error.
        new SmtpService(_configuration.Get<SmtpSettings>(ConfigurationSection.Smtp));
      }
      catch
      {
        throw new ArsException("InvalidSmtpSettings", SR.SmtpSettingsNotProvided);
      }
    }

    internal class ReportEmailSendingSettings
    {
      /// The distribution method to send the report by email.
      public EMailDistribution Distribution { get; set; }
      /// A collection of report parameters to filter the data shown in the report before it is generated.
      public ReportParameter[] ReportParameters { get; set; }
      /// The format in which to send the generated report by email.
      public string DocumentFormat { get; set; }
      /// <summary>
      /// When set, this document is exported instead of the report being rendered again.
      /// </summary>
      public string DocumentId { get; set; }
      /// The name of the email sending policy
      public string SendEmailPolicyName { get; set; }
    }
  }
}
