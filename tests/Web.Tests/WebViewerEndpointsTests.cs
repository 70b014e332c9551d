using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Aspnetcore.Viewer;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Web.Viewer.Endpoints;
using Xunit;

namespace Web.Tests
{
    /// <summary>
    /// The web viewer's endpoints (052) as a host bridge calls them and writes their results.
    /// </summary>
    public class WebViewerEndpointsTests
    {
        sealed class Response : IHttpResponse
        {
            public int StatusCode { get; set; }
            public string ContentType { get; set; }
            public Stream Body { get; } = new MemoryStream();
            public IHeaderCollection Headers => null;
            public string Text => Encoding.UTF8.GetString(((MemoryStream)Body).ToArray());

            public Task WriteAsync(string serializeObject)
            {
                var bytes = Encoding.UTF8.GetBytes(serializeObject);
                return Body.WriteAsync(bytes, 0, bytes.Length);
            }
        }

        static Response Write(HttpResult result)
        {
            var response = new Response();
            result.WriteTo(response).Wait();
            return response;
        }

        [Fact]
        public void AnUnknownReportIsNotFoundAndAnExportIsRefusedUnlicensed()
        {
            var context = new ViewerContext(new DelegateReportProvider(id => throw new ReportNotFoundException()), null, null, null, false);

            Assert.Equal(404, Write(ReportEndpoints.GetReportInfo("missing.rdlx", context)).StatusCode);

            // The licence is checked before the document is looked up; the viewer reads the refusal as a failed task.
            var export = Write(ReportEndpoints.ExportDocument(TypedId<DocumentTask>.New(), "Pdf", context, new RenderSettings { Settings = new Dictionary<string, string>() }));
            Assert.Equal(200, export.StatusCode);
            Assert.Contains("\"status\":\"Failed\"", export.Text);
            Assert.Contains("\"errorCode\":\"NoLicense\"", export.Text);
        }

        [Fact]
        public void AnIntegerParameterBeyondItsRangeIsKeptAsSubmitted()
        {
            const string rdlx = "<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\"><ReportParameters>" +
                "<ReportParameter Name=\"Count\"><DataType>Integer</DataType><Prompt>Count</Prompt></ReportParameter></ReportParameters>" +
                "<Body><Height>1in</Height></Body><Width>6.5in</Width></Report>";
            var renderings = ReportServiceFactory.GetRenderingService(new RenderingConfiguration(null, null, null, new System.Collections.ObjectModel.Collection<GrapeCity.QuaveRen.Web.Viewer.DataProviderInfo>()));
            var context = new ViewerContext(new DelegateReportProvider(id => new GrapeCity.QuaveRen.PageReport(new StringReader(rdlx))), null, renderings, null, false);

            var values = Write(ReportEndpoints.ReportParameterValues("Count.rdlx", new ReportEndpoints.ParameterValuesQuery { Values = new Dictionary<string, object[]> { ["Count"] = new object[] { "99999999999" } }, Request = new[] { "Count" } }, context));
            Assert.Equal(200, values.StatusCode);
            Assert.Contains("\"vals\":[\"99999999999\"]", values.Text);
        }

        [Fact]
        public void ASectionDocumentExportedToXlsxIsAnOpenXmlWorkbook()
        {
            var document = new GrapeCity.QuaveRen.Document.SectionDocument();
            document.Pages.Add(new GrapeCity.QuaveRen.Document.Section.Page());

            var output = new MemoryStream();
            var format = new ReportRenderer2().Export("Xlsx", document, output, new ExportRequest(TypedId<DocumentTask>.New(), new Dictionary<string, string>(), "Xlsx"));
            Assert.Equal(".xlsx", format.FileExtension);
            Assert.Equal("PK", Encoding.ASCII.GetString(output.ToArray(), 0, 2));
        }
    }
}
