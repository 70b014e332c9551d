using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using TeslaDb.Common;
using TeslaDbHost;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// The report server's REST API as RestApiServer starts it in the example host, over the
    /// in-memory store; the controller stand-in holds no licence.
    /// </summary>
    public sealed class RestApiServerTests : IDisposable
    {
        const string Admin = "AdminSiteAuthToken=$local_admin";
        const string Report = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<Report xmlns=\"http://schemas.microsoft.com/sqlserver/reporting/2005/01/reportdefinition\">" +
            "<ReportParameters><ReportParameter Name=\"Region\"><DataType>String</DataType></ReportParameter></ReportParameters>" +
            "<Body><ReportItems /></Body></Report>";

        readonly string _url;
        readonly MemoryDocumentEngine _store = new MemoryDocumentEngine();
        readonly IDisposable _server;
        readonly HttpClient _client = new HttpClient(new HttpClientHandler { UseCookies = false });

        public RestApiServerTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _url = "http://127.0.0.1:" + port;
            _server = QuaveRenServerHost.Program.StartServer(port, _store);
        }

        public void Dispose()
        {
            _client.Dispose();
            _server.Dispose();
        }

        HttpResponseMessage Send(HttpMethod method, string path, string cookie, HttpContent content = null)
        {
            var request = new HttpRequestMessage(method, _url + path) { Content = content };
            if (cookie != null)
                request.Headers.Add("Cookie", cookie);
            return _client.SendAsync(request).Result;
        }

        static JToken Json(HttpResponseMessage response) => JToken.Parse(response.Content.ReadAsStringAsync().Result);

        [Fact]
        public void AReportIsUploadedListedAndItsJobsAreRefusedUnlicensed()
        {
            var upload = Send(HttpMethod.Post, "/api/reports/content?name=Sales", Admin, new ByteArrayContent(Encoding.UTF8.GetBytes(Report)));
            Assert.Equal(HttpStatusCode.OK, upload.StatusCode);
            var id = (string)Json(upload)["Id"];

            var report = Json(Send(HttpMethod.Get, "/api/reports?selector=" + Uri.EscapeDataString("{}"), Admin)).Single();
            Assert.Equal(id, (string)report["_id"]);
            Assert.Equal("Sales", (string)report["Name"]);
            Assert.True((bool)report["IsParametrized"]);

            // Reading the parameters and rendering are jobs of the controller, which holds no licence.
            var parameters = Send(HttpMethod.Get, "/api/reports/" + id + "/parameters", Admin);
            var render = Send(HttpMethod.Post, "/api/reports/" + id + "/jobs/render", Admin,
                new StringContent("{\"ExtensionName\":\"PDF\",\"Timeout\":1000}", Encoding.UTF8, "application/json"));
            foreach (var refused in new[] { parameters, render })
            {
                Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
                Assert.Equal("LicenseError", (string)Json(refused)["ErrorCode"]);
            }
        }

        [Fact]
        public void WithoutTheCookieTheReportIsRefusedAndAnUnknownTokenFailsToAuthenticate()
        {
            var id = (string)Json(Send(HttpMethod.Post, "/api/reports/content?name=Sales", Admin, new ByteArrayContent(Encoding.UTF8.GetBytes(Report))))["Id"];

            var anonymous = Send(HttpMethod.Post, "/api/reports/" + id + "/jobs/render", null,
                new StringContent("{\"ExtensionName\":\"PDF\"}", Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.Forbidden, anonymous.StatusCode);
            Assert.Equal("AccessDenied", (string)Json(anonymous)["ErrorCode"]);

            var unknown = Send(HttpMethod.Get, "/api/reports/" + id, "AdminSiteAuthToken=someone");
            Assert.Equal(HttpStatusCode.Unauthorized, unknown.StatusCode);
        }

        [Fact]
        public void ChangingTheAdministratorPermissionsIsRefused()
        {
            var id = (string)Json(Send(HttpMethod.Post, "/api/reports/content?name=Sales", Admin, new ByteArrayContent(Encoding.UTF8.GetBytes(Report))))["Id"];

            var patch = Send(new HttpMethod("PATCH"), "/api/reports/permissions?id=" + id, Admin,
                new StringContent("[{\"Role\":\"Administrator\",\"Operations\":\"Read\"}]", Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.Forbidden, patch.StatusCode);
        }

        [Fact]
        public void WithEveryoneDisabledReplacingPermissionsOfAReportWithoutEveryoneAddsNoEmptyEntry()
        {
            var id = (string)Json(Send(HttpMethod.Post, "/api/reports/content?name=Sales", Admin, new ByteArrayContent(Encoding.UTF8.GetBytes(Report))))["Id"];
            const string acl = "[{\"Role\":\"Anonymous\",\"Operations\":\"All\"}]";
            Assert.Equal(HttpStatusCode.NoContent, Send(HttpMethod.Put, "/api/reports/" + id + "/permissions", Admin,
                new StringContent(acl, Encoding.UTF8, "application/json")).StatusCode);
            Assert.Equal(HttpStatusCode.NoContent, Send(HttpMethod.Put, "/api/settings/site", Admin,
                new StringContent("{\"disableEveryoneRole\":true}", Encoding.UTF8, "application/json")).StatusCode);

            // The anonymous user is no administrator; the report's stored ACL has no Everyone entry.
            Assert.Equal(HttpStatusCode.NoContent, Send(HttpMethod.Put, "/api/reports/" + id + "/permissions", null,
                new StringContent(acl, Encoding.UTF8, "application/json")).StatusCode);

            var stored = Json(Send(HttpMethod.Get, "/api/reports/" + id + "/permissions", Admin))["acl"];
            Assert.Equal("Anonymous", (string)stored.Single()["Role"]);
        }

        [Fact]
        public void TwoReportsThatAreEachOthersSubreportsAreDeletedTogether()
        {
            var reports = _store.OpenSession(Users.LocalAdmin).GetCollection<QuaveRen.Server.Documents.Report>();
            var a = reports.Add(new QuaveRen.Server.Documents.Report { Name = "A" });
            var b = reports.Add(new QuaveRen.Server.Documents.Report { Name = "B", SubreportIds = new[] { a } });
            reports.Update(a, new QuaveRen.Server.Documents.Report { Name = "A", SubreportIds = new[] { b } }, null, "");

            Assert.Equal(HttpStatusCode.NoContent, Send(HttpMethod.Delete, "/api/reports?id=" + a + "," + b, Admin).StatusCode);
            Assert.Equal(0, reports.Count);
        }
    }
}
