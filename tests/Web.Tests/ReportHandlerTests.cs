using System;
using System.IO;
using System.Net.Http;
using System.Xml;
using AspNetHost;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document.Section;
using Xunit;

namespace Web.Tests
{
    /// <summary>
    /// 071's RpxHandler, RdlxHandler and CompiledReportHandler as IIS loads them from web.config, here in the AspNetHost stand-in: a request
    /// for a report file is answered with the report in the format the query string asks for.
    /// </summary>
    public class ReportHandlerTests : IDisposable
    {
        const string WebConfig = "<?xml version=\"1.0\"?>\n<configuration><system.web><httpHandlers>" +
            "<add verb=\"*\" path=\"*.rpx\" type=\"GrapeCity.QuaveRen.Web.Handlers.RpxHandler, GrapeCity.QuaveRen.Web\" />" +
            "<add verb=\"*\" path=\"*.rdlx\" type=\"GrapeCity.QuaveRen.Web.Handlers.RdlxHandler, GrapeCity.QuaveRen.Web\" />" +
            "<add verb=\"*\" path=\"*.report\" type=\"GrapeCity.QuaveRen.Web.Handlers.CompiledReportHandler, GrapeCity.QuaveRen.Web\" />" +
            "</httpHandlers></system.web></configuration>";

        const string Report = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\">" +
            "<Body><Height>1in</Height><ReportItems><Textbox Name=\"Greeting\"><Value>Orders</Value>" +
            "<Height>0.25in</Height><Width>4in</Width></Textbox></ReportItems></Body><Width>6.5in</Width></Report>";

        readonly string site = Path.Combine(Path.GetTempPath(), "handlers-" + Guid.NewGuid().ToString("N"));
        readonly SiteHost host;
        readonly HttpClient client;

        public ReportHandlerTests()
        {
            string bin = Directory.CreateDirectory(Path.Combine(site, "bin")).FullName;
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(site, "Web.config"), WebConfig);
            File.WriteAllText(Path.Combine(site, "Orders.rdlx"), Report);
            var section = new SectionReport();
            section.Sections.Add(SectionType.Detail, "Detail");
            using (var writer = XmlWriter.Create(Path.Combine(site, "Regions.rpx")))
                section.SaveLayout(writer);

            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            host = SiteHost.Start(site, url);
            client = new HttpClient { BaseAddress = new Uri(url) };
        }

        public void Dispose()
        {
            host.Stop();
            client.Dispose();
            try { Directory.Delete(site, true); }
            catch (IOException) { }
        }

        [Fact]
        public void HandlersAnswerReportRequests()
        {
            // Unlicensed, the engine refuses to build either report: the handler passes the licence exception on and
            // ASP.NET answers 500 with it, in the browser's format (HTML) as in the export formats.
            foreach (string path in new[] { "Regions.rpx", "Orders.rdlx", "Regions.rpx?OutputFormat=Pdf" })
            {
                var refused = client.GetAsync(path).Result;
                Assert.Equal(500, (int)refused.StatusCode);
                Assert.Contains("System.ComponentModel.LicenseException", refused.Content.ReadAsStringAsync().Result);
            }
            // A report file that isn't there is answered with the handlers' own message.
            foreach (string path in new[] { "Missing.rpx", "Missing.rdlx" })
                Assert.Contains("<h1>The specified report was not found on the server.</h1>", client.GetStringAsync(path).Result);
            // The compiled-report handler creates the report type the file name names; no loaded assembly holds it.
            var unknown = client.GetAsync("Missing.report").Result;
            Assert.Equal(500, (int)unknown.StatusCode);
            Assert.Contains("Failed to create the report of type Missing", unknown.Content.ReadAsStringAsync().Result);
        }
    }
}
