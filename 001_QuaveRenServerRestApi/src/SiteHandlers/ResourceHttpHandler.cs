/*
 * Answers GET requests under "cache" in one of three ways: with a cached resource, with an XML
 * status for a queued job, or with an HTML page that polls for a job's result. ProcessRequest
 * inspects the query string in a fixed order. It checks RequestId first (status lookup), then
 * ReportId (queue a report render), then Salt and Name (stream a cached item). If the cache
 * misses, it falls back to Accession (re-queue the job recorded under that code). A request that
 * starts a job is answered with the embedded ResourceDistributor page pointed at ?RequestId=...,
 * or with RequestInfo XML directly when NoWrapper=1. RequestStatusResolver converts a journal
 * entry's status into that RequestInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Resources;
using QuaveRen.Server.Journal;
using QuaveRen.Server.Remoting.Controller;
using Job = QuaveRen.Server.Implementation.Job;
using QuaveRen.Server.Remoting.Extensions;
using QuaveRen.Server.RestApi.Handlers;
using QuaveRen.Server.Diagnostics;
using QuaveRen.Server.Remoting;
using QuaveRen.Server.Remoting.Runner;
using QuaveRen.Server.Servicing;
using Microsoft.Owin;
using Owin.Routing;
using TeslaDb.Common;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;

namespace QuaveRen.Server.RestApi.SiteHandlers
{
    /// <summary>
    /// HTTP handler that provides access to ARS resources.
    /// </summary>
    internal sealed class ResourceHttpHandler
    {
        #region Fields

        /// <summary>
        /// Query key read by AsAttachement and appended to the poll URL built in RecreateRequest,
        /// so the attachment flag is carried onto the ?RequestId= URL.
        /// </summary>
        private const string AttachementKey = "Attachment";

        #endregion

        /// <summary>
        /// Controller service
        /// </summary>
        public IControllerService ControllerService { get; set; }

        /// <summary>
        /// GET: cache
        /// </summary>
        [HttpGet]
        [Route("cache")]
        public void GetItemRoot(IOwinContext context)
        {
            // Both routes run the same logic. The "item" route segment is ignored, and everything
            // is chosen from the query string.
            ProcessRequest(context);
        }

        /// <summary>
        /// GET: cache/{salt}/{name}
        /// </summary>
        [HttpGet]
        [Route("cache/{item*}")]
        public void GetItem(IOwinContext context)
        {
            ProcessRequest(context);
        }

        private void ProcessRequest(IOwinContext context)
        {
            // check if a request Id paramater is set.
            // this means a redirect to another url is viewed or a longer running task should be waited for
            var requestId = GetRequestId(context.Request.Query);
            // A RequestId takes precedence over every other parameter, which makes the request a
            // status poll. A value that is not a valid GUID makes the Guid constructor throw a
            // FormatException.
            if (!string.IsNullOrEmpty(requestId))
            {
                //check for status
                ProcessGetStatusRequest(context, new Guid(requestId));
                return;
            }

            // check if a render report request is in place
            var reportId = GetReportId(context.Request.Query);
            if (!string.IsNullOrEmpty(reportId))
            {
                var parameters = GetParameters(context.Request.Query);
                ProcessRenderReportRequest(context, reportId, parameters);
                return;
            }

            // check if another renderer has cached this result
            if (!ProcessCacheRequest(context, GetSalt(context.Request.Query))) {
                var accessionCode = GetAccessionCode(context.Request.Query);
                if (string.IsNullOrEmpty(accessionCode)) {
                    return;
                }
                context.Response.StatusCode = 206;// Partial Content
                RecreateRequest(context, accessionCode);
           }
        }

        private static void ProcessGetStatusRequest(IOwinContext context, Guid requestId)
        {
            var serviceProvider = GetServiceProvider(context);
            var requestInfo = RequestStatusResolver.GetRequestStatus(serviceProvider.Get<IJournal>(), requestId);
            WriteRequestInfoToResponse(context, requestInfo);
        }

        private void ProcessRenderReportRequest(    
            IOwinContext context, 
            string reportId, 
            IEnumerable<ReportParameter> parameters)
        {
            // An unknown report id throws a DocumentNotFoundException. A known report is always
            // rendered by the native engine as Html, under the report document's name.
            var document = context.GetDocument<Report>(reportId);
            if (document == null)
            {
                throw new DocumentNotFoundException(Conventions.GetCollectionName<Report>(), reportId);
            }

            var task = new RenderReportTask
            {
                ReportId = reportId, 
                ReportType = ReportEngineType.Native, 
                Extension = "Html", 
                Name = document.Name
            };
            
            task.Parameters.AddRange(parameters);

            // The JobEntry only supplies the accession code, priority and job contract. These are
            // copied into a JournalEntry with a fresh Guid. The Id that ControllerService returns
            // is the request id that clients poll afterwards.
            var entry = new JobEntry(string.Empty, JobEntryPriority.Normal, MergePolicy.Merge, DateTime.Now, new Job(new[] { task }));
            var contract = new JournalEntry
                                  {
                                     Id = Guid.NewGuid(),
                                     AccessionCode = entry.AccessionCode,
                                     Priority = entry.Priority.ToDataContract(),
                                     MergePolicy = entry.MergePolicy,
                                     ScheduledTime = entry.ScheduledTime,
                                     Job = entry.GetJob().ToDataContract()
                                  };
            var requestId = ControllerService.InsertJournalEntry(contract).Id;
            if (UseNoWrapper(context.Request.Query))
            {
                var info = RequestStatusResolver.GetRequestStatus(GetServiceProvider(context).Get<IJournal>(), requestId);
                WriteRequestInfoToResponse(context, info);
                return;
            } 
            // The relative URL makes the distributor page call back to this handler, where
            // RequestId routes it to the status branch.
            var url = string.Format("?RequestId={0}", requestId);
            context.Response.Write(GetResourceDistributor(context, url));
        }

        /// <summary>
        /// The cache key is the salt alone, or the salt plus a backslash plus the Name without its
        /// extension. For example, Salt=abc and Name=report.pdf give the key "abc\report". The
        /// method returns false on a miss or an empty value, so that the caller can try re-creating
        /// the resource.
        /// </summary>
        private bool ProcessCacheRequest(IOwinContext context, string salt) {

            var key = salt;
            var resourceName = Path.GetFileNameWithoutExtension(GetName(context.Request.Query));
            if(!string.IsNullOrEmpty(resourceName)) {
                key = salt + "\\" + resourceName;
            }

            var item = RestApiTools.GetCacheItemByKey(ControllerService, key);
            if(item == null || item.Value == null) {
                return false;
            }

            var cachedStream = item.Value;
            string mimeType;
            // The content type is set only when the cached item carries MimeType metadata.
            // Otherwise, the response keeps its default.
            if(item.MetaData != null && item.MetaData.TryGetValue("MimeType", out mimeType)) {
                context.Response.ContentType = mimeType;
            }

            if (AsAttachement(context.Request.Query)) {
                var fileName = GetName(context.Request.Query);
                // The plain filename replaces every character outside ' '..127 with '_', while
                // filename* carries the full name percent-encoded as UTF-8. For example,
                // "Übersicht.pdf" gives filename "_bersicht.pdf" and filename*
                // "%C3%9Cbersicht.pdf".
                var attachment = string.Format("attachment; filename=\"{0}\"; filename*=UTF-8''{1}", new String(fileName.Select(c => c >= ' ' && c <= 127 ? c : '_').ToArray()), Uri.EscapeDataString(fileName));
                context.Response.Headers.Add("Content-Disposition", new[] { attachment });
            }

            // Copy errors are only traced inside CopyDataToResponse, so this method reports
            // success even if the copy stopped partway.
            CopyDataToResponse(cachedStream, context.Response.Body);
            return true;
        }

        private static void CopyDataToResponse(Stream data, Stream outputStream)
        {
            try
            {
                // Copies in 64 KiB blocks until Read returns 0. Neither stream is disposed here,
                // and any exception is traced instead of being rethrown.
                const int blockSize = 65536;
                var buffer = new byte[blockSize];
                int read;
                while ((read = data.Read(buffer, 0, blockSize)) > 0)
                {
                    outputStream.Write(buffer, 0, read);
                }
            }
            catch (Exception ex)
            {
                DiagContext.ReportService.TraceError("Unable to copy resource to HTTP response. {0}", ex);
            }
        }

        private static void RecreateRequest(IOwinContext context, string accessionCode)
        {
            var serviceProvider = GetServiceProvider(context);
            var journal = serviceProvider.Get<IJournal>();
            // A null job means the accession code is no longer in the journal. In that case the
            // client gets either an Unknown RequestInfo (with NoWrapper) or the "resource not
            // available" page.
            var job = journal.Select(new JournalEntryJobQuery(accessionCode));
            if (job == null)
            {
                if (UseNoWrapper(context.Request.Query))
                {
                    var info = new RequestInfo { State = JournalEntryStatus.Unknown };
                    WriteRequestInfoToResponse(context, info);
                    return;
                }
                context.Response.Write(GetExpiredResource(context));
                return;
            }

            foreach (var reportTask in job.Tasks.OfType<ReportTask>())
            {
                // Each report task gets the current URL template before the job is queued again.
                reportTask.UrlTemplate = ResourceUrlBuilder.GetUrlTemplate();
            }

            // The re-queued entry uses MergePolicy.None, and its id becomes the new request id to
            // poll.
            var requestId = serviceProvider.Get<IJobQueue>().Enqueue(new JobEntry(string.Empty, JobEntryPriority.Normal, MergePolicy.None, DateTime.Now, job), out accessionCode);
            if (UseNoWrapper(context.Request.Query)) {
                var info = RequestStatusResolver.GetRequestStatus(serviceProvider.Get<IJournal>(), requestId);
                // PrimaryUrl is replaced with the poll URL, so the client polls the new request
                // before fetching the result.
                info.PrimaryUrl = string.Format("?RequestId={0}", requestId);
                WriteRequestInfoToResponse(context, info);
                return;
            }
            var url = string.Format("?RequestId={0}", requestId);
            if(AsAttachement(context.Request.Query)) {
                url += string.Format("&{0}=1", AttachementKey);
            }
            context.Response.Write(GetResourceDistributor(context, url));
        }

        private static string GetRequestId(IReadableStringCollection query)
        {
            return query["RequestId"];
        }

        private static string GetReportId(IReadableStringCollection query)
        {
            return query["ReportId"];
        }

        /// <summary>
        /// Parses Parameters in the form name=v1,v2;name2=v3, with splitting delegated to
        /// SplitEscaped. For example, "Region=North,South;Size=10" gives two predefined parameters,
        /// Region with two values and Size with one. Each ';' part is expected to contain '='. A
        /// missing Parameters key yields an empty list.
        /// </summary>
        private static IEnumerable<ReportParameter> GetParameters(IReadableStringCollection query)
        {
            var parameters = new List<ReportParameter>();
            var parameterList = query["Parameters"];
            if (parameterList != null)
            {
                foreach (var p in parameterList.SplitEscaped(';'))
                {
                    var element = p.SplitEscaped('=').ToArray();
                    var name = element[0];
                    var values = element[1].SplitEscaped(',').ToArray();
                    parameters.Add(new ReportParameter { Name = name, Domain = ReportParameterDomain.Predefined, Values = values });
                }
            }
            return parameters;
        }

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
            // Name is URL-decoded once more after the query string's own decoding.
            return HttpUtility.UrlDecode(query["Name"]);
        }

        private static bool UseNoWrapper(IReadableStringCollection query)
        {
            // Only the exact value "1" switches to the XML response. Any other value, or a missing
            // key, uses the HTML page.
            return query["NoWrapper"] == "1";
        }

        private static bool AsAttachement(IReadableStringCollection query) {
            return query[AttachementKey] == "1";
        }

        /// <summary>
        /// The RequestInfo is serialized as XML directly into the body and flushed.
        /// </summary>
        private static void WriteRequestInfoToResponse(IOwinContext context, RequestInfo info)
        {
            context.Response.ContentType = "text/xml";

            var serializer = new DataContractSerializer(typeof(RequestInfo));
            serializer.WriteObject(context.Response.Body, info);
            context.Response.Body.Flush();
        }

        /// <summary>
        /// Loads the embedded distributor page, fills in $URL$ and $ROOTURL$, then localizes it. If
        /// the resource is missing from the assembly, it returns null.
        /// </summary>
        private static string GetResourceDistributor(IOwinContext context, string url)
        {
            const string resname = "QuaveRen.Server.RestApi.Resources.ResourceDistributor.html";
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resname))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var reader = new StreamReader(stream))
                {
                    var result = reader.ReadToEnd().Replace("$URL$", url).Replace("$ROOTURL$", GetRootPath(context));
                    return ProcessLocalizationTokens(result);
                }
            }
        }

        private static string GetExpiredResource(IOwinContext context)
        {
            const string resname = "QuaveRen.Server.RestApi.Resources.ResourceNotAvailable.html";
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resname))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var reader = new StreamReader(stream))
                {
                    var result = reader.ReadToEnd().Replace("$ROOTURL$", GetRootPath(context));
                    return ProcessLocalizationTokens(result);
                }
            }
        }

        private static string ProcessLocalizationTokens(string text)
        {
            // Each %Word% token is replaced with the ResourceHandler string of that name. For
            // example, "%Loading%" becomes the localized text when a "Loading" entry exists.
            // Tokens with no matching entry are left unchanged.
            text = Regex.Replace(text, "%(\\w+)%", match =>
                                                     {
                                                         if (match.Groups.Count < 2)
                                                         {
                                                             return match.Value;
                                                         }
                                                         var resName = match.Groups[1].Value;
                                                         return ResourceHandler.ResourceManager.GetString(resName) ?? match.Value;
                                                     });
            return text;
        }

        private static string GetRootPath(IOwinContext context)
        {
            // A missing header gives "/". Both "/ars" and "/ars/" normalize to "/ars/".
            var rpath = context.Request.Headers["X-ARS-AppPath"] ?? string.Empty;
            return rpath.TrimEnd('/') + "/";
        }

        private static IServiceProvider GetServiceProvider(IOwinContext context)
        {
            // Services come from the OWIN environment key "app.ars.services". If that key is
            // absent, NullServiceProvider stands in.
            return context.Get<IServiceProvider>("app.ars.services") ?? NullServiceProvider.Instance;
        }
    }

    internal static class RequestStatusResolver {
        public static RequestInfo GetRequestStatus(this IJournal journal, Guid requestId) {
            // The request id is echoed back in string form, even when the lookup fails.
            var requestInfo = new RequestInfo{RequestId=requestId.ToString()};
            try
            {
                // Any exception inside this try, including the one thrown for an unhandled status,
                // becomes the Unknown state instead of propagating.
                var status = journal.Select(new JournalEntryStatusQuery(requestId));
                switch (status)
                {
                    case JournalEntryStatus.Completed:
                        //success 
                        requestInfo.State = status;
                        // Only a completed entry gets a result URL, read from the journal.
                        requestInfo.PrimaryUrl = journal.Select(new JournalEntryUriQuery(requestId));
                        break;
                    case JournalEntryStatus.Canceled:
                        //cancel
                        requestInfo.State = status;
                        break;
                    case JournalEntryStatus.Failed:
                        requestInfo.State = status;
                        // A failed entry carries its journal details in Exception.
                        requestInfo.Exception = journal.Select(new JournalEntryDetailsQuery(requestId)); 
                        break;
                    case JournalEntryStatus.InProgress:
                        //still in progress wait longer
                        requestInfo.State = status;
                        break;
                    case JournalEntryStatus.Queued:
                        //still in queque wait longer
                        requestInfo.State = status;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("entryStatus");

                }
            }
            catch
            {
                requestInfo.State = JournalEntryStatus.Unknown;
            }
            return requestInfo;
        }
    }
}
