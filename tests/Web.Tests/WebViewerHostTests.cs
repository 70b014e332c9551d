using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using GrapeCity.QuaveRen.Aspnet.Viewer;
using GrapeCity.QuaveRen.Aspnetcore.Viewer;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.SectionReportModel;
using Microsoft.AspNetCore.Hosting;
using Xunit;

namespace Web.Tests
{
    /// <summary>
    /// The web viewer over HTTP, as a host wires it: UseReporting on ASP.NET Core (097) and on OWIN (055), both over
    /// 052's endpoints, serving the reports of a folder.
    /// </summary>
    public class WebViewerHostTests : IDisposable
    {
        const string Report = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\">" +
            "<ReportParameters><ReportParameter Name=\"Customer\"><DataType>String</DataType><Prompt>Customer</Prompt>" +
            "<DefaultValue><Values><Value>Ann</Value></Values></DefaultValue><ValidValues><ParameterValues>" +
            "<ParameterValue><Value>Ann</Value></ParameterValue><ParameterValue><Value>Bob</Value></ParameterValue>" +
            "</ParameterValues></ValidValues></ReportParameter></ReportParameters>" +
            "<Body><Height>1in</Height><ReportItems><Textbox Name=\"Greeting\"><Value>=\"Orders of \" &amp; Parameters!Customer.Value</Value>" +
            "<Height>0.25in</Height><Width>4in</Width></Textbox></ReportItems></Body><Width>6.5in</Width></Report>";

        readonly DirectoryInfo reports = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "viewer-" + Guid.NewGuid().ToString("N")));

        public WebViewerHostTests()
        {
            File.WriteAllText(Path.Combine(reports.FullName, "Orders.rdlx"), Report);
            // A section report with a parameter, saved as the engine saves its layouts.
            var section = new SectionReport();
            section.Sections.Add(SectionType.Detail, "Detail");
            section.Parameters.Add(new Parameter { Key = "Region", DefaultValue = "West" });
            using (var writer = XmlWriter.Create(Path.Combine(reports.FullName, "Regions.rpx")))
                section.SaveLayout(writer);
        }

        public void Dispose() => reports.Delete(true);

        static string FreeUrl()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            var url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return url;
        }

        static void ViewerJobs(string api)
        {
            using (var client = new HttpClient())
            {
                string Post(string path, string json) => client.PostAsync(api + path, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;

                // A report of the folder opens: its name, parameter and exports.
                var info = client.GetStringAsync(api + "/reports/Orders.rdlx/info").Result;
                Assert.Contains("\"name\":\"Orders.rdlx\"", info);
                Assert.Contains("\"name\":\"Customer\"", info);
                Assert.Contains("\"Pdf\"", info);

                // A parameter passed to the values endpoint comes back as the chosen value beside the valid values.
                var values = Post("/reports/Orders.rdlx/values", "{\"Values\":{\"Customer\":[\"Bob\"]},\"Request\":[\"Customer\"]}");
                Assert.Contains("\"vals\":[\"Bob\"]", values);
                Assert.Contains("\"value\":\"Ann\"", values);

                Assert.Equal(404, (int)client.GetAsync(api + "/reports/Missing.rdlx/info").Result.StatusCode);

                // Unlicensed, the page view answers the licence failure as a failed task, and an export's result is refused.
                var render = Post("/reports/Orders.rdlx/render", "{\"Settings\":{},\"Parameters\":{\"Customer\":[\"Bob\"]}}");
                Assert.Contains("\"status\":\"Failed\"", render);
                Assert.Contains("\"errorCode\":\"NoLicense\"", render);
                var export = Post("/reports/Orders.rdlx/export/Pdf", "{\"Settings\":{}}");
                var location = Regex.Match(export, "\"contentLocation\":\"([^\"]+)\"").Groups[1].Value;
                var result = client.GetAsync(api + "/export/" + location + "/Orders.rdlx").Result;
                Assert.Equal(500, (int)result.StatusCode);
                Assert.Contains("No license", result.Content.ReadAsStringAsync().Result);

                // A section report opens through the section runner: its parameter, its default and a passed value.
                Assert.Contains("\"paramName\":\"Region\"", client.GetStringAsync(api + "/reports/Regions.rpx/info").Result);
                Assert.Contains("\"valueList\":[\"East\"]", Post("/reports/Regions.rpx/values", "{\"Values\":{\"Region\":[\"East\"]},\"Request\":[\"Region\"]}"));
                var sectionRender = Post("/reports/Regions.rpx/render", "{\"Settings\":{},\"Parameters\":{}}");
                Assert.Contains("\"status\":\"Failed\"", sectionRender);
                Assert.Contains("\"errorCode\":\"NoLicense\"", sectionRender);
            }
        }

        [Fact]
        public void AspNetCoreViewerServesTheReportsFolder()
        {
            var url = FreeUrl();
            using (var host = new WebHostBuilder().UseKestrel().UseUrls(url)
                .ConfigureServices(services => services.AddReporting())
                .Configure(app => app.UseReporting(settings => settings.UseFileStore(reports)))
                .Build())
            {
                host.Start();
                ViewerJobs(url + "/api/reporting");
            }
        }

        [Fact]
        public void OwinViewerServesTheReportsFolder()
        {
            var url = FreeUrl();
            using (Microsoft.Owin.Hosting.WebApp.Start(url, app => app.UseReporting(settings => settings.UseFileStore(reports))))
                ViewerJobs(url + "/api/reporting");
        }
    }
}
