/*
 * Serves GET requests under the "cache" route and lets query-string values, checked in a fixed
 * order, decide the reply. A RequestId returns that request's journal status as XML. A ReportId
 * queues a new HTML rendering job for a stored report. Otherwise a Salt, optionally joined with
 * Name, looks up a cached resource and streams it back. On a cache miss with an Accession value,
 * the job recorded under that code is re-queued, and the reply is status XML when NoWrapper=1 or
 * else an HTML page, built from an embedded template, that points the browser at the new request.
 * Services come from the OWIN environment entry "app.ars.services", while cache reads and journal
 * inserts go through ControllerService.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Web;
using QuaveRen.Server.Diagnostics;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Remoting;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.Remoting.Extensions;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Handlers;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Servicing;
using Microsoft.Owin;
using Microsoft.Owin.FileSystems;
using Microsoft.Owin.StaticFiles;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.SiteHandlers
{
  internal sealed class ResourceHttpHandler
  {
    /// <summary>
    /// Query-string key whose value "1" asks for a Content-Disposition attachment; RecreateRequest
    /// also appends it to the redirect URL so the rebuilt resource is still delivered as an
    /// attachment.
    /// </summary>
    private const string AttachementKey = "Attachment";

    /// <summary>
    /// Not assigned anywhere in this class, so it must be set before a request reaches
    /// ProcessRenderReportRequest or ProcessCacheRequest.
    /// </summary>
    public IControllerService ControllerService { get; set; }

    /// <summary>
    /// Both routes funnel into ProcessRequest; the item path segment is never read, and only the
    /// query string decides what is returned.
    /// </summary>
    [Owin.Routing.Route("cache")]
    [Owin.Routing.HttpGet]
    public void GetItemRoot(IOwinContext context)
    {
      ProcessRequest(context);
    }

    [Owin.Routing.Route("cache/{item*}")]
    [Owin.Routing.HttpGet]
    public void GetItem(IOwinContext context)
    {
      ProcessRequest(context);
    }

    private void ProcessRequest(IOwinContext context)
    {
      // RequestId takes precedence over ReportId, which takes precedence over the cache lookup;
      // each branch returns after writing, so one request produces one reply body.
      string requestId = GetRequestId(context.Request.Query);
      if (!string.IsNullOrEmpty(requestId))
      {
        // new Guid throws FormatException for a RequestId that is not a GUID, and nothing in this
        // method catches it.
        ProcessGetStatusRequest(context, new Guid(requestId));
        return;
      }

      string reportId = GetReportId(context.Request.Query);
      if (!string.IsNullOrEmpty(reportId))
      {
        var parameters = GetParameters(context.Request.Query);
        ProcessRenderReportRequest(context, reportId, parameters);
        return;
      }

      // This is primary use case. We return result of the report rendering and related resources

      string salt = GetSalt(context.Request.Query);
      if (ProcessCacheRequest(context, salt))
        return;

      string accessionCode = GetAccessionCode(context.Request.Query);
      // With no cache hit and no Accession value, nothing is written and the response keeps its
      // default status.
      if (string.IsNullOrEmpty(accessionCode))
        return;

      // 206 is set before RecreateRequest runs and none of its paths change it, so the expired
      // page and the status XML are also sent with 206.
      context.Response.StatusCode = (int)HttpStatusCode.PartialContent;

      // Request resource that is not in cache should be recreated and delivered
      RecreateRequest(context, accessionCode);
    }

    private static void ProcessGetStatusRequest(IOwinContext context, Guid requestId)
    {
      // User requests job status.
      var info = GetServiceProvider(context).Get<Journal.IJournal>().GetRequestStatus(requestId);
      WriteRequestInfoToResponse(context, info);
    }

    private void ProcessRenderReportRequest(IOwinContext context, string reportId, IEnumerable<ReportParameter> parameters)
    {
      // A report that is not found is reported as DocumentNotFoundException naming the Report
      // collection and the requested ID.
      var report = context.GetDocument<Report>(reportId);
      if (report == null)
      {
        throw new TeslaDb.Common.DocumentNotFoundException(
          TeslaDb.Common.Conventions.GetCollectionName<Report>(), (TeslaDb.Common.DocumentId)reportId);
      }

      // The task renders to Html with the Section engine whatever the stored report's type, and it
      // carries the parameters parsed from the query.
      var task = new RenderReportTask
      {
        Extension = "Html",
        Name = report.Name,
        ReportId = reportId,
        ReportType = ReportEngineType.Section
      };

      task.Parameters.AddRange(parameters);

      // The job is scheduled for now with Merge policy, and its values are copied into a
      // JournalEntry with a freshly generated Id.
      var job = new JobEntry(
        string.Empty,
        Journal.JobEntryPriority.Normal,
        Journal.MergePolicy.Merge,
        DateTime.Now,
        new Job(new[] { task }));

      JournalEntryHandle entryReference = ControllerService.InsertJournalEntry(
        new JournalEntry
        {
          Id = Guid.NewGuid(),
          AccessionCode = job.AccessionCode,
          Priority = job.Priority.ToDataContract(),
          MergePolicy = job.MergePolicy,
          ScheduledTime = job.ScheduledTime,
          Job = job.GetJob().ToDataContract()
        });

      // The request ID is taken from the handle returned by the insert and is used for both the
      // status reply and the polling URL.
      var requestId = entryReference.Id;
      if (UseNoWrapper(context.Request.Query))
      {
        var info = GetServiceProvider(context).Get<Journal.IJournal>().GetRequestStatus(requestId);
        WriteRequestInfoToResponse(context, info);
        return;
      }

      // The wrapper page gets the relative URL "?RequestId=<guid>", so the browser's follow-up
      // request lands in the RequestId branch of ProcessRequest.
      string url = string.Format("?RequestId={0}", requestId);
      context.Response.Write(GetResourceDistributor(context, url));
    }

    private bool ProcessCacheRequest(IOwinContext context, string salt)
    {
      // Builds the cache key from Salt plus the Name file name without extension. For example,
      // Salt=abc and Name=report.pdf give "abc\report", and a missing Name gives "abc". A return
      // of false on a miss lets ProcessRequest fall through to recreation.
      string key = salt;
      string name = Path.GetFileNameWithoutExtension(GetName(context.Request.Query));
      if (!string.IsNullOrEmpty(name))
        key = salt + "\\" + name;

      var cacheItem = RestApiTools.GetCacheItemByKey(ControllerService, key);
      if (cacheItem == null || cacheItem.Value == null)
      {
        return false;
      }

      var fileStream = cacheItem.Value;
      string mimeType;
      // ContentType is changed only when the cached item's metadata has a MimeType entry.
      if (cacheItem.MetaData != null && cacheItem.MetaData.TryGetValue("MimeType", out mimeType))
      {
        context.Response.ContentType = mimeType;
      }

      if (AsAttachement(context.Request.Query))
      {
        var name2 = GetName(context.Request.Query);
        // Characters outside 0x20–0x7F become '_' in the plain filename, while the full name is
        // sent percent-encoded in UTF-8 through filename*. For example, "Отчёт.pdf" gives
        // filename="_____.pdf".
        var asciiFileName = new string(name2.Select(c => c >= 0x20 && c <= 0x7F ? c : '_').ToArray());
        var disp = string.Format("attachment; filename=\"{0}\"; filename*=UTF-8''{1}", asciiFileName, Uri.EscapeDataString(name2));
        context.Response.Headers.Add("Content-Disposition", new[] { disp });
      }

      // The headers above are set before any body bytes are written, as OWIN requires; once
      // written, the request counts as handled.
      CopyDataToResponse(fileStream, context.Response.Body);
      return true;
    }

    /// <summary>
    /// Copies the data from the resource cache to the output stream.
    /// </summary>
    /// <param name="data">The resource.</param>
    /// <param name="outputStream">The output stream.</param>

    private static void CopyDataToResponse(Stream data, Stream outputStream)
    {
      try
      {
        // Copies in 64 KiB chunks until Read returns 0. An error is traced and swallowed, so part
        // of the body may already be sent while the caller still sees success.
        byte[] buffer = new byte[0x10000];
        int bytesRead;
        while ((bytesRead = data.Read(buffer, 0, 0x10000)) > 0)
        {
          outputStream.Write(buffer, 0, bytesRead);
        }
      }
      catch (Exception ex)
      {
        DiagContext.ReportService.TraceError("Unable to copy resource to HTTP response. {0}", ex);
      }
    }

    /// <summary>
    /// Looks up the journaled Job by accession code. If there is none, the resource is treated as
    /// expired; otherwise the job is re-queued as a new request.
    /// </summary>
    private static void RecreateRequest(IOwinContext context, string accessionCode)
    {
      IServiceProvider services = GetServiceProvider(context);
      Journal.IJournal journal = services.Get<Journal.IJournal>();

      // First, check if there is a report job with the appropriate access code
      Job job = journal.Select(new JournalEntryJobQuery(accessionCode));
      if (job == null)
      {
        if (UseNoWrapper(context.Request.Query))
        // They just want to know the job status
        {
          // This expired status carries no RequestId, because no journal entry matched the code.
          var info = new RequestInfo { State = Journal.JournalEntryStatus.Expired };
          WriteRequestInfoToResponse(context, info);
          return;
        }
        // It's expired. Generate a nice user friendly page
        context.Response.Write(GetExpiredResource(context));
        return;
      }

      // Before re-queueing, each ReportTask receives the current URL template from
      // ResourceUrlBuilder.
      foreach (ReportTask task in job.Tasks.OfType<ReportTask>())
      {
        task.UrlTemplate = ResourceUrlBuilder.GetUrlTemplate();
      }

      // We have report job means that we have related resources in cache, 
      // so we enqueue the task to rebuild the resource in cache.

      var queue = services.Get<Journal.IJobQueue>();
      JobEntry entry = new JobEntry(
        string.Empty,
        Journal.JobEntryPriority.Normal,
        Journal.MergePolicy.None,
        DateTime.Now,
        job);

      // Enqueue returns the new request ID and overwrites accessionCode through the out parameter;
      // the new code is not read afterwards here.
      Guid requestId = queue.Enqueue(entry, out accessionCode);
      if (UseNoWrapper(context.Request.Query))
      // Another user just wants to know the job status
      {
        // To make the resource URL relevent we need to reply with updated redirect URL
        var info = services.Get<Journal.IJournal>().GetRequestStatus(requestId);
        // PrimaryUrl is replaced with the relative polling URL for the new request, whatever the
        // journal reported.
        info.PrimaryUrl = string.Format("?RequestId={0}", requestId);
        WriteRequestInfoToResponse(context, info);
        return;
      }
      // Create a response page.
      string url = string.Format("?RequestId={0}", requestId);
      if (AsAttachement(context.Request.Query))
      {
        // For example, the URL becomes "?RequestId=<guid>&Attachment=1".
        url += string.Format("&{0}=1", AttachementKey);
      }
      context.Response.Write(GetResourceDistributor(context, url));
    }

    private static string GetRequestId(IReadableStringCollection query)
    {
      return query["RequestId"];
    }

    /// <summary>
    /// Gets the ID of the report to execute.
    /// </summary>
    /// <param name="query">The query.</param>
    /// <returns>The ID of the report to execute.</returns>

    private static string GetReportId(IReadableStringCollection query)
    {
      return query["ReportId"];
    }

    /// <summary>
    /// Extracts the report parameters from the query.
    /// </summary>
    /// <param name="query">The query.</param>
    /// <returns>A collection of report query parameters.</returns>

    private static IEnumerable<ReportParameter> GetParameters(IReadableStringCollection query)
    {
      // Parses "name=v1,v2;name2=v3" with escape-aware splitting. For example,
      // "Region=East,West;Size=10" gives Region with East and West, and Size with 10. A missing
      // Parameters value gives an empty list.
      var reportParameters = new List<ReportParameter>();
      string parametersQuery = query["Parameters"];
      if (parametersQuery != null)
      {
        foreach (var param in parametersQuery.SplitEscaped(';'))
        {
          var nameValue = param.SplitEscaped('=').ToArray();
          string name = nameValue[0];
          var values = nameValue[1].SplitEscaped(',').ToArray();
          reportParameters.Add(new ReportParameter
          {
            Name = name,
            Domain = ReportParameterDomain.None,
            Values = values
          });
        }
      }
      return reportParameters;
    }

    /// <summary>
    /// Gets the accession code of the request.
    /// </summary>
    /// <param name="query">The query.</param>
    /// <returns>
    /// The accession code of the request.
    /// </returns>

    private static string GetAccessionCode(IReadableStringCollection query)
    {
      return query["Accession"];
    }

    private static string GetSalt(IReadableStringCollection query)
    {
      return query["Salt"];
    }

    private static string GetName(IReadableStringCollection query)
    {
      return HttpUtility.UrlDecode(query["Name"]);
    }

    private static bool UseNoWrapper(IReadableStringCollection query)
    {
      // Only the exact value "1" counts; "true" or "yes" do not.
      return query["NoWrapper"] == "1";
    }

    private static bool AsAttachement(IReadableStringCollection query)
    {
      return query[AttachementKey] == "1";
    }

    private static void WriteRequestInfoToResponse(IOwinContext context, RequestInfo info)
    {
      context.Response.ContentType = "text/xml";
      // Serializes the RequestInfo straight into the response body as XML and flushes, so the
      // client receives it before the handler returns.
      var serializer = new DataContractSerializer(typeof(RequestInfo));
      serializer.WriteObject(context.Response.Body, info);
      context.Response.Body.Flush();
    }

    private static string GetResourceDistributor(IOwinContext context, string url)
    {
      // Get access to the resource distributor file
      var assembly = Assembly.GetExecutingAssembly();
      using (var stream = assembly.GetManifestResourceStream("QuaveRen.Server.RestApi.Resources.ResourceDistributor.html"))
      {
        // Returns null when the embedded template is missing.
        if (stream == null)
          return null;
        using (var streamReader = new StreamReader(stream))
        {
          // $URL$ is inserted as given, $ROOTURL$ is HTML-encoded, and %Token% placeholders are
          // localized afterwards.
          var tmpStr = streamReader.ReadToEnd().Replace("$URL$", url).Replace("$ROOTURL$", HttpUtility.HtmlEncode(GetRootPath(context)));
          return ProcessLocalizationTokens(tmpStr);
        }
      }
    }

    private static string GetExpiredResource(IOwinContext context)
    {
      // Get access to the resource not available file
      var assembly = Assembly.GetExecutingAssembly();
      // Same template handling as GetResourceDistributor, without a $URL$ placeholder.
      using (var stream = assembly.GetManifestResourceStream("QuaveRen.Server.RestApi.Resources.ResourceNotAvailable.html"))
      {
        if (stream == null)
          return null;
        using (var streamReader = new StreamReader(stream))
        {
          var tmpStr = streamReader.ReadToEnd();
          tmpStr = tmpStr.Replace("$ROOTURL$", HttpUtility.HtmlEncode(GetRootPath(context)));
          return ProcessLocalizationTokens(tmpStr);
        }
      }
    }

    private static string ProcessLocalizationTokens(string text)
    {
      // Replaces each %Word% with the ResourceHandler string of that name; unknown tokens stay as
      // written. For example, "%Loading%" becomes GetString("Loading") when that exists.
      text = Regex.Replace(text, "%(\\w+)%",
        match =>
        {
          if (match.Groups.Count < 2)
            return match.Value;
          var token = match.Groups[1].Value;
          return ResourceHandler.ResourceManager.GetString(token) ?? match.Value;
        });

      return text;
    }

    private static string GetRootPath(IOwinContext context)
    {
      // The HttpModule will tell us the verb path that is mapping to us via this 
      // special server variable
      var appPath = context.Request.Headers["X-ARS-AppPath"] ?? string.Empty;
      // Trailing slashes are trimmed and exactly one is added. For example, "/reports//" gives
      // "/reports/", and a missing header gives "/".
      return appPath.TrimEnd('/') + "/";
    }

    private static IServiceProvider GetServiceProvider(IOwinContext context)
    {
      // Falls back to NullServiceProvider when the environment has no services entry.
      return context.Get<IServiceProvider>("app.ars.services") ?? NullServiceProvider.Instance;
    }
  }
}
