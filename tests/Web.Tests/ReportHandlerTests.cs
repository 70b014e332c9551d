using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Xml;
using AspNetHost;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Web.Handlers;
using Xunit;

namespace Web.Tests
{
    /// <summary>
    /// 071's RpxHandler, RdlxHandler and CompiledReportHandler as IIS loads them from web.config, here in the AspNetHost stand-in: a request
    /// for a report file is answered with the report in the format the query string asks for.
    /// </summary>
    public class ReportHandlerTests : IDisposable
    {
        // The keys a page's pictures are cached under end in ".ar" + major version + "Web" (GenCacheKey's form).
        static readonly string CacheSuffix = WebCacheAccessHandler.GenCacheKey().Substring(Guid.Empty.ToString().Length);

        const string WebConfig = "<?xml version=\"1.0\"?>\n<configuration>" +
            "<appSettings><add key=\"QuaveRenWebFarmServerList\" value=\"{0}\" /></appSettings><system.web><httpHandlers>" +
            "<add verb=\"*\" path=\"*{1}\" type=\"GrapeCity.QuaveRen.Web.Handlers.WebCacheAccessHandler, GrapeCity.QuaveRen.Web\" />" +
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
        // Another server of the web farm, named in the site's QuaveRenWebFarmServerList; it holds one picture.
        readonly HttpListener farm = new HttpListener();
        readonly List<string> farmRequests = new List<string>();
        static readonly byte[] Picture = System.Text.Encoding.UTF8.GetBytes("<svg xmlns=\"http://www.w3.org/2000/svg\"/>");

        public ReportHandlerTests()
        {
            string bin = Directory.CreateDirectory(Path.Combine(site, "bin")).FullName;
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)));
            string farmServer = "127.0.0.1:" + FreePort();
            File.WriteAllText(Path.Combine(site, "Web.config"), string.Format(WebConfig, farmServer, CacheSuffix));
            farm.Prefixes.Add("http://" + farmServer + "/");
            farm.Start();
            new Thread(() =>
            {
                while (farm.IsListening)
                {
                    HttpListenerContext request;
                    try { request = farm.GetContext(); }
                    catch (Exception) { return; }
                    lock (farmRequests) farmRequests.Add(request.Request.Url.PathAndQuery);
                    if (request.Request.Url.AbsolutePath == "/picture.svg" + CacheSuffix)
                        request.Response.OutputStream.Write(Picture, 0, Picture.Length);
                    request.Response.Close();
                }
            }) { IsBackground = true }.Start();
            File.WriteAllText(Path.Combine(site, "Orders.rdlx"), Report);
            var section = new SectionReport();
            section.Sections.Add(SectionType.Detail, "Detail");
            using (var writer = XmlWriter.Create(Path.Combine(site, "Regions.rpx")))
                section.SaveLayout(writer);

            string url = "http://127.0.0.1:" + FreePort() + "/";
            host = SiteHost.Start(site, url);
            client = new HttpClient { BaseAddress = new Uri(url) };
        }

        static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            host.Stop();
            farm.Close();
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

        [Fact]
        public void CacheHandlerServesCachedPictures()
        {
            // Not in this server's cache, a picture is fetched from the farm's other servers, flagged so that they
            // answer from their own cache only; an SVG picture goes out as such.
            var picture = client.GetAsync("picture.svg" + CacheSuffix).Result;
            Assert.Equal("image/svg+xml", picture.Content.Headers.ContentType.MediaType);
            Assert.Equal(Picture, picture.Content.ReadAsByteArrayAsync().Result);
            Assert.Equal(new[] { "/picture.svg" + CacheSuffix + "?WebFarmRequest=1" }, farmRequests);

            // A key that no server holds, also asked for as "folder/file", is answered empty.
            farmRequests.Clear();
            var missing = client.GetAsync("missing.png" + CacheSuffix).Result;
            Assert.Equal(200, (int)missing.StatusCode);
            Assert.Empty(missing.Content.ReadAsByteArrayAsync().Result);
            Assert.Equal(new[] { "/missing.png" + CacheSuffix + "?WebFarmRequest=1",
                "/" + Path.GetFileName(site) + "/missing.png" + CacheSuffix + "?WebFarmRequest=1" }, farmRequests);

            // A request of another farm server is answered from the local cache only, never passed on.
            farmRequests.Clear();
            Assert.Empty(client.GetByteArrayAsync("picture.svg" + CacheSuffix + "?WebFarmRequest=1").Result);
            Assert.Empty(farmRequests);
        }
    }
}
