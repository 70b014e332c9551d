/*
 * Declares the internal contracts the viewer endpoints are written against: an HTTP response with
 * its headers, a renderer that exports, renders and inspects reports, a provider that looks up
 * reports by string id, and a buffer of named streams. Reports and documents pass between them
 * typed as object, so each implementation picks their concrete types.
 */
using System.IO;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
    internal enum LicenseStatus
    {
        NoLicense,
        InvalidLicense,
        ProductActivated,
        ProductExpired,
        TrialActivated,
        TrialExpired,
    }

    internal interface IHttpResponse
    {
        int StatusCode { get; set; }
        string ContentType { get; set; }
        Stream Body { get; }
        Task WriteAsync(string serializeObject);
        IHeaderCollection Headers { get; }
    }

    internal interface IHeaderCollection
    {
        string this[string key] { get; set; }
        void Add(string contentDisposition, string[] strings);
    }

   

    internal interface IReportRenderer
    {
        OutputFormat Export(object document, Stream stream, ExportRequest settings, System.Threading.CancellationToken cancel);
        /// <summary>
        /// The getOutStream callback has the same type that StreamBufferExtensions builds over an
        /// IStreamBuffer, so generated HTML streams can be written into a buffer.
        /// </summary>
        void RenderHtmlView(object document, System.Func<GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStreamInfo, GrapeCity.QuaveRen.Core.Export.Html.Page.HtmlStream> getOutStream, ExportRequest settings, System.Action onPageReady);
        object RenderDocument(object report, RenderSettings renderSettings, System.Threading.CancellationToken cancel, IStreamBuffer buffer);
        RenderingInfo GetReportInfo(object report);
        /// <summary>
        /// Parameter values arrive as a dictionary from name to an array, so one parameter can
        /// carry several values.
        /// </summary>
        object ParameterValues(object report, string[] parameters, System.Collections.Generic.Dictionary<string, object[]> parametersValues);
    }

    internal enum ReportKind
    {
        Section,
        Page,
        Rdl
    }

    internal interface IReportProvider
    {
        object GetReport(string reportId);
    }

    internal interface IStreamBuffer
    {
        Stream OpenRead(string name);
        Stream OpenWrite(string name);
    }


    internal enum ReportSourceType
    {
        Page,
        Section,
        SectionDocument,
        CodeBased,
        Unknown
    };
}
