using System;
using System.ComponentModel.Design;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Web;
using System.Xml;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Design;
using SectionReportModel = GrapeCity.QuaveRen.SectionReportModel;
using Newtonsoft.Json.Linq;
using QuaveRen.Server.Designer.Win;
using TeslaDbHost;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// The report server's designer launcher (078) against the example host: the address the server starts it
    /// from names the server, the report, its type and the user; the launcher reads it, fetches the report's
    /// content and opens it in the Designer. Unlicensed, the Designer's notice holds the launcher's form, so the
    /// content is opened behind it as the Designer opens a section report: its loader on the designer host, then
    /// the layout read into the host's report.
    /// </summary>
    public sealed class Designer078Tests : IDisposable
    {
        readonly string _url;
        readonly IDisposable _server;

        public Designer078Tests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _url = "http://127.0.0.1:" + port;
            _server = QuaveRenServerHost.Program.StartServer(port, new MemoryDocumentEngine());
        }

        public void Dispose() => _server.Dispose();

        /// <summary>The launcher's parameters as its Main reads them from the activation address's query.</summary>
        static EndUserDesigner.ArsQueryParameters Activation(string query)
        {
            var read = typeof(EndUserDesigner).Assembly.GetType("QuaveRen.Server.Designer.Win.Program", true)
                .GetMethod("CreateArsParameters", BindingFlags.Static | BindingFlags.NonPublic);
            try { return (EndUserDesigner.ArsQueryParameters)read.Invoke(null, new object[] { HttpUtility.ParseQueryString(new Uri(query).Query) }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        string Address(string reportId, string type) => _url + "/designer?action=edit&reportid=" + reportId + "&reporttype=" + type
            + "&authtoken=" + Uri.EscapeDataString("$local_admin") + "&endpoint=" + Uri.EscapeDataString(_url);

        [Fact]
        public void TheLauncherOpensTheSectionReportTheServerNames()
        {
            var report = new SectionReport();
            report.Sections.Add(GrapeCity.QuaveRen.Document.Section.SectionType.Detail, "Detail");
            report.Sections["Detail"].Controls.Add(new SectionReportModel.TextBox { Name = "TextBox1", DataField = "Customer" });
            var layout = new MemoryStream();
            report.SaveLayout(layout);
            string id;
            using (var client = new HttpClient(new HttpClientHandler { UseCookies = false }))
            {
                var upload = new HttpRequestMessage(HttpMethod.Post, _url + "/api/reports/content?name=Orders") { Content = new ByteArrayContent(layout.ToArray()) };
                upload.Headers.Add("Cookie", "AdminSiteAuthToken=$local_admin");
                id = (string)JToken.Parse(client.SendAsync(upload).Result.Content.ReadAsStringAsync().Result)["Id"];
            }

            var parameters = Activation(Address(id, "section"));
            Assert.Equal(DesignerReportType.Section, parameters.ReportType);
            var asm = typeof(Designer).Assembly;
            var host = (IDesignerHost)Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost", true), new object[] { null });
            host.GetType().GetMethod("LoadDocument").Invoke(host, new[] { Activator.CreateInstance(asm.GetType("GrapeCity.QuaveRen.Design.ArDesigner.EndUserDesignerLoader", true)), null });
            using (var content = EndUserDesigner.ReadReportContentAsync(parameters).Result)
                ((SectionReport)host.RootComponent).LoadLayout(XmlReader.Create(content));
            var opened = (SectionReportModel.TextBox)((SectionReport)host.RootComponent).Sections["Detail"].Controls["TextBox1"];
            Assert.Equal("Customer", opened.DataField);
        }

        /// <summary>A token and an endpoint sent encoded once are read as the server sent them.</summary>
        [Fact]
        public void TheTokenAndEndpointAreReadAsSent()
        {
            var parameters = Activation(_url + "/designer?action=edit&reportid=1&authtoken=" + Uri.EscapeDataString("a+b/c%d==")
                + "&endpoint=" + Uri.EscapeDataString(_url + "/x+y"));
            Assert.Equal("a+b/c%d==", parameters.AuthToken);
            Assert.Equal(_url + "/x+y", parameters.Endpoint);
        }

        /// <summary>
        /// A report type the launcher doesn't know ends it; a report the server doesn't hold is refused (the launcher
        /// shows the message and opens a new report).
        /// </summary>
        [Fact]
        public void AnUnknownReportTypeAndAReportTheServerDoesNotHoldAreRefused()
        {
            Assert.Throws<NotSupportedException>(() => Activation(Address("1", "chart")));
            var missing = Assert.Throws<AggregateException>(() => EndUserDesigner.ReadReportContentAsync(Activation(Address(Guid.NewGuid().ToString("N"), "page"))).Wait());
            Assert.Contains("404", Assert.IsType<HttpRequestException>(missing.InnerException).Message);
        }
    }
}
