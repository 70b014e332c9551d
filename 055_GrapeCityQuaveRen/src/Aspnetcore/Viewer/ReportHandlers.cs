/*
 * These are the request handlers behind the viewer's HTTP routes, and they share state through
 * config.DocumentsStore. Render starts a background document render under a new document id.
 * ExportHtml then attaches a view that writes HTML pages, the TOC and resources into a per-view
 * stream buffer. Progress polls that view's export task, and the page, TOC, delayed-page and
 * resource handlers read named streams from the same buffer. Export only records settings under an
 * export id, and ExportResult runs the actual export later, once the document task has a result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Implementation;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Document;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Aspnetcore.Viewer
{
    internal static class ReportHandlers
    {
        /// <summary>
        /// This is served when a view has no TOC stream: a "$root" node with no children.
        /// </summary>
        private static byte[] EmptyTocData = Encoding.UTF8.GetBytes("{\"name\":\"$root\",\"kids\":[]}");
        private static byte[] EmptyJsonData = Encoding.UTF8.GetBytes("{}");

        /// <summary>
        /// This is deserialized from the JSON body of the values route, and both fields go straight
        /// to Renderings.ParameterValues.
        /// </summary>
        public class ParameterValuesQuery
        {
            public Dictionary<string, object[]> Values;
            public string[] Request;
        }

        /// <summary>
        /// A null reportId throws inside the try, so it comes back as an error response rather than
        /// escaping. Only ReportNotFoundException maps to 404.
        /// </summary>
        public static Response GetReportInfo(string reportId, ReportingConfiguration config)
        {
            try
            {
                if (reportId == null)
                    throw new ArgumentNullException(nameof(reportId));

                var report = config.ReportsService.GetReport(reportId);
                var info = config.Renderings.GetReportInfo(report);

                return Response.Json(new
                {
                    reportName = info.Name,
                    hasGalleyMode = info.GalleyModeAllowed,
                    parameters = info.Parameters,
                    exportTypes = info.Exports,
                    displaySize = info.DisplayType,
                    sizeType = info.SizeType,
                });
            }
            catch (ReportNotFoundException)
            {
                return Response.NotFound;
            }
            catch (Exception e)
            {
                return Response.Error(e);
            }
        }

        /// <summary>
        /// This handler has no try/catch, so a missing report or a failing lookup propagates to the
        /// route handler.
        /// </summary>
        public static Response ReportParameterValues(string reportId, ParameterValuesQuery payload, ReportingConfiguration config)
        {
            var report = config.ReportsService.GetReport(reportId);
            var values = config.Renderings.ParameterValues(report, payload.Request, payload.Values);
            return Response.Json(values);
        }

        /// <summary>
        /// Waits at most 1000 ms for the export task. WaitAny returns -1 on timeout, and the reply
        /// is then a 202 carrying the ready page count as a JSON string inside "json". A faulted
        /// export yields 200 "Failed" with the inner exception's message. Any other finished task
        /// is reported as "Complete".
        /// </summary>
        public static Response Progress(ViewId viewId, ReportingConfiguration config)
        {
            if (!config.DocumentsStore.Views.TryGetValue(viewId, out var view))
            {
                return Response.NotFound;
            }

            if (Task.WaitAny(new[] { view.ExportHtmlTask }, 1000) < 0)
            {
                return Response.Json(202, new
                {
                    error = false,
                    json = JsonConvert.SerializeObject(new { ReadyPagesCount = view.ReadyPagesCount, ViewId = viewId }),
                    errorMessage = (object)null,
                    status = (object)null,
                });
            }
            else if (view.ExportHtmlTask.IsFaulted)
            {
                return Response.Json(200, new
                {
                    status = "Failed",
                    error = false,
                    errorMessage = view.ExportHtmlTask.Exception?.InnerException?.Message,
                });
            }
            else
            {
                return Response.Json(200, new
                {
                    pageCount = view.ReadyPagesCount,
                    documentId = view.DocumentId.ToString(),
                    viewId = viewId.ToString(),
                    status = "Complete",
                    error = 0,
                });
            }
        }

        /// <summary>
        /// Acts only when both the view and its document could be removed. The document token is
        /// cancelled first. Then the handler waits for an RdlDocument's SaveToStreamBuffer,
        /// ignoring the AggregateException a failed render throws from Result. After that it
        /// cancels the view and waits for its export without throwing, and only then disposes the
        /// buffer and document. The reply is 200 "{}" whether or not anything was found.
        /// </summary>
        public static Response Cancel(ViewId viewId, ReportingConfiguration config)
        {
            if (config.DocumentsStore.Views.TryRemove(viewId, out var view) && config.DocumentsStore.TryRemoveDocument(view.DocumentId, out var doc))
            {
                doc.Cancel.Cancel();
                try { (doc.Task.Result as RdlDocument)?.SaveToStreamBuffer.Wait(); } catch (AggregateException) { }
                view.Cancel.Cancel();
                Task.WaitAny(view.ExportHtmlTask);
                (view.StreamBuffer as IDisposable)?.Dispose();
                doc.Dispose();
            }

            return Response.Json(200, new { });
        }

        public static Response GetToc(ViewId viewId, ReportingConfiguration config)
        {
            if (!config.DocumentsStore.Views.TryGetValue(viewId, out var view))
            {
                return Response.NotFound;
            }

            // The deflate factory yields null unless the buffer is a DeflateStreamBuffer. The
            // plain factory falls back to the empty TOC.
            return Response.FileStream(
                () => (view.StreamBuffer as DeflateStreamBuffer)?.OpenReadDeflate(Aspnet.Viewer.Implementation.Extensions.TocExtensions.TocStreamName),
                () => view.StreamBuffer.OpenRead(Aspnet.Viewer.Implementation.Extensions.TocExtensions.TocStreamName) ?? new MemoryStream(EmptyTocData),
                "application/json");
        }

        public static Response GetPage(ViewId viewId, int pageIndex, ReportingConfiguration config)
        {
            // Route indexes are zero-based and page streams are one-based, so pageIndex 0 reads
            // "_page1.html".
            var streamName = $"_page{pageIndex + 1}.html";
            if (!config.DocumentsStore.Views.TryGetValue(viewId, out var view))
            {
                return Response.NotFound;
            }
            return Response.FileStream(
                () => (view.StreamBuffer as DeflateStreamBuffer)?.OpenReadDeflate(streamName),
                () => view.StreamBuffer.OpenRead(streamName),
                "text/html");
        }

        public static Response RenderedDelayed(ViewId viewId, int pageIndex, ReportingConfiguration config)
        {
            // Unlike page streams, this name keeps the zero-based index, so 0 reads
            // "PageDef_0.json", and a missing stream becomes "{}".
            var streamName = $"PageDef_{pageIndex}.json";
            if (!config.DocumentsStore.Views.TryGetValue(viewId, out var view))
            {
                return Response.NotFound;
            }
            return Response.FileStream(
                () => (view.StreamBuffer as DeflateStreamBuffer)?.OpenReadDeflate(streamName),
                () => view.StreamBuffer.OpenRead(streamName) ?? new MemoryStream(EmptyJsonData),
                "application/json");
        }

        /// <summary>
        /// The document is stored before ExportHtml runs, because ExportHtml looks it up and throws
        /// when it is absent. GetReport runs inside Task.Run, so a failed lookup faults the
        /// document task and shows up as a "Failed" reply from ExportHtml.
        /// </summary>
        public static Response Render(string reportId, RenderSettings renderSettings, ReportingConfiguration config)
        {
            var cancel = new CancellationTokenSource();
            var docId = Id<DocumentTask>.New();
            var documentStreamBuffer = config.StreamBufferFactory(docId.ToString());

            config.DocumentsStore.AddDocument(docId, new DocumentTask(Task.Run(() => config.Renderings.RenderDocument(
                config.ReportsService.GetReport(reportId),
                renderSettings,
                cancel.Token,
                documentStreamBuffer)), cancel, documentStreamBuffer));

            return ExportHtml(ViewId.New(docId), docId, renderSettings, config);
        }

        /// <summary>
        /// Replaces a view without re-rendering. The old view is removed and its buffer disposed,
        /// and a new view id derived from the old one is exported over the same document.
        /// </summary>
        public static Response RenderView(ViewId viewId, RenderSettings renderPayload, ReportingConfiguration config)
        {
            if (!config.DocumentsStore.Views.TryRemove(viewId, out var oldView))
            {
                return Response.NotFound;
            }

            (oldView.StreamBuffer as IDisposable)?.Dispose();

            return ExportHtml(ViewId.New(viewId), oldView.DocumentId, renderPayload, config);
        }

        private static Response ExportHtml(ViewId viewId, Id<DocumentTask> documentId, RenderSettings renderPayload, ReportingConfiguration config)
        {
            // A null InteractiveActions list gives an empty array.
            var actionKeys = (renderPayload.InteractiveActions ?? Enumerable.Empty<string>())
                .Select(a => (ActionKey)a).ToArray();
            Exception exception = null;
            // Each view gets its own buffer, placed under its document id and then its view id.
            var streamBuffer = config.StreamBufferFactory(Path.Combine(viewId.DocId.ToString(), viewId.DocViewId.ToString()));
            if (!config.DocumentsStore.TryGetDocument(documentId, out var docTask))
            {
                throw new Exception("Document not found");
            }
            var viewTask = new ViewTask(documentId, streamBuffer);
            docTask.RegisterViewTask(viewId);
            // The continuation runs even when rendering fails. t.Result then throws inside the
            // try, and the error is recorded in exception and the task is left faulted.
            var task = docTask.Task.ContinueWith(t => {
                try
                {
                    var exportSettings = new ExportSettings(documentId, renderPayload.Settings, "View_Html", actionKeys);
                    config.Renderings.RenderHtmlView(
                        t.Result,
                        streamSettings => streamBuffer.OpenWrite(streamSettings.ResourceName),
                        exportSettings, 
                        () => viewTask.PageReady());
                }
                catch(Exception e)
                {
                    exception = e;
                    throw;
                }
            });

            // The task is set before the view is published, so Progress and Cancel never see a
            // view without an export task.
            viewTask.ExportHtmlTask = task;

            config.DocumentsStore.Views.TryAdd(viewId, viewTask);

            // Blocks until the first page is ready or the export ends, whichever comes first. When
            // the export fails, exception is set before its task completes, so the check below
            // sees it. A failure after the first page is reported later by Progress instead.
            Task.WaitAny(Task.Run(() => viewTask.PageReadySignal.Wait()), viewTask.ExportHtmlTask);

            if (exception != null)
            {
                return Response.Json(200, new
                {
                    status = "Failed",
                    error = false,
                    errorMessage = exception.Message,
                });
            }
            else
            {
                // The "json" value is built by hand, for example {"pageCount":1,"viewId":"…",
                // "documentId":"…"}. Here errorMessage is always null.
                return Response.Json(202, new
                {
                    error = false,
                    json = $"{{\"pageCount\":{viewTask.ReadyPagesCount},\"viewId\":\"{viewId}\", \"documentId\":\"{documentId}\"}}",
                    errorMessage = exception?.Message,
                });
            }
        }

        /// <summary>
        /// Nothing is exported here: the settings are stored under a new id returned in "test", and
        /// the document's existence is not checked. ExportResult does the work.
        /// </summary>
        public static Response Export(Id<DocumentTask> documentId, string exportType, ReportingConfiguration config, RenderSettings renderSettings)
        {
            var actionKeys = (renderSettings.InteractiveActions ?? Enumerable.Empty<string>())
                .Select(a => (ActionKey)a).ToArray();
            var exportSettings = new ExportSettings(documentId, renderSettings.Settings, exportType, actionKeys);
            var exportId = Id<ExportSettings>.New();
            config.DocumentsStore.Exports.TryAdd(exportId, exportSettings);
            return Response.Json(new
            {
                test = $"{exportId}",
                error = (object)null,
                errorMessage = (object)null,
            });
        }

        /// <summary>
        /// Both lookups return 404 when an entry is missing. The write callback blocks on the
        /// document task's Result, and the export entry is kept, so the same id can be fetched
        /// again.
        /// </summary>
        public static Response ExportResult(Id<ExportSettings> exportId, ReportingConfiguration config)
        {
            if (!config.DocumentsStore.Exports.TryGetValue(exportId, out var exportSettings))
            {
                return Response.NotFound;
            }

            if (!config.DocumentsStore.TryGetDocument(exportSettings.DocumentId, out var documentTask))
            {
                return Response.NotFound;
            }

            return Response.WriteStream(getStream =>
            {
                config.Renderings.Export(
                    documentTask.Task.Result,
                    getStream,
                    exportSettings);
            }, exportSettings.PrintOnOpen);
        }

        public static Response Resource(ViewId viewId, string resourceId, ReportingConfiguration config)
        {
            if (!config.DocumentsStore.Views.TryGetValue(viewId, out var view))
            {
                return Response.NotFound;
            }
            var resourceStream = view.StreamBuffer.OpenRead(resourceId);

            if (resourceStream == null)
            {
                return Response.NotFound;
            }

            // The extension is lowercased before the MIME lookup, so "img.PNG" is looked up as
            // ".png".
            var mime = MimeTypes.Ext2Mime(Path.GetExtension(resourceId)?.ToLower());
            return Response.FileStream(resourceStream, mime);
        }

        public static Response ClearSession(Id<DocumentTask> documentId, ReportingConfiguration config)
        {
            config.DocumentsStore.RemoveDocument(documentId);
            return Response.Success;
        }

        public static Response KeepAlive(Id<DocumentTask> documentId, ReportingConfiguration config)
        {
            config.DocumentsStore.KeepAlive(documentId);
            return Response.Success;
        }
    }
}
