using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using TeslaDbHost;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// The REST API's web host (ServerBuilder) over the in-memory store, as the example host starts it.
    /// </summary>
    public sealed class ServerBuilderTests : IDisposable
    {
        readonly int _port;
        readonly IDisposable _host;
        readonly HttpClient _client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false });

        public ServerBuilderTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            _port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _host = QuaveRenServerHost.Program.Start(_port, new MemoryDocumentEngine());
        }

        public void Dispose()
        {
            _client.Dispose();
            _host.Dispose();
        }

        HttpResponseMessage Send(HttpMethod method, string path, string cookie = null, string json = null)
        {
            var request = new HttpRequestMessage(method, "http://127.0.0.1:" + _port + path);
            if (cookie != null)
                request.Headers.Add("Cookie", cookie);
            if (json != null)
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            return _client.SendAsync(request).Result;
        }

        static JToken Json(HttpResponseMessage response) => JToken.Parse(response.Content.ReadAsStringAsync().Result);

        const string Admin = "AdminSiteAuthToken=$local_admin";

        [Fact]
        public void TheAdministratorCreatesListsAndReadsAReport()
        {
            var created = Send(HttpMethod.Post, "/reports", Admin, "{\"Name\":\"Sales\"}");
            Assert.Equal(HttpStatusCode.Created, created.StatusCode);
            var id = (string)Json(created)["result"];

            var list = Json(Send(HttpMethod.Get, "/reports", Admin));
            Assert.Equal(new[] { id }, list.Select(doc => (string)doc["_id"]));

            var report = Json(Send(HttpMethod.Get, "/reports/" + id, Admin));
            Assert.Equal("Sales", (string)report["Name"]);
            Assert.Equal("$local_admin", (string)report["$metadata"]["CreatedBy"]);
        }

        [Fact]
        public void ThePortalCookieCountsOnlyOnPortalRequests()
        {
            Send(HttpMethod.Post, "/reports", Admin, "{\"Name\":\"Sales\"}");

            // Without ?portal the admin site's cookie names the user, so this caller is anonymous.
            Assert.Empty(Json(Send(HttpMethod.Get, "/reports", "AuthToken=$local_admin")));
            Assert.Single(Json(Send(HttpMethod.Get, "/reports?portal=1", "AuthToken=$local_admin")));
            Assert.Empty(Json(Send(HttpMethod.Get, "/reports?portal=1", Admin)));
        }

        [Fact]
        public void AnErrorIsAnsweredAsJsonWithItsTypeAndMessage()
        {
            var response = Send(HttpMethod.Get, "/reports/missing", Admin);

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            var error = Json(response);
            Assert.Equal("DocumentNotFoundException", (string)error["Type"]);
            Assert.Equal("Document 'reports/missing' not found.", (string)error["Error"]);
            Assert.Empty(error["ErrorParameters"]);
        }

        [Fact]
        public void AnErrorRedirectsOnlyToThisHost()
        {
            var sameHost = Send(HttpMethod.Get, "/reports/missing?errorRedirect=" + Uri.EscapeDataString("http://127.0.0.1/login"), Admin);
            Assert.Equal(HttpStatusCode.Found, sameHost.StatusCode);
            Assert.Equal("http://127.0.0.1/login?errorCode=", sameHost.Headers.Location.OriginalString);

            foreach (var target in new[] { "http://elsewhere.test/login", "//elsewhere.test/login", "/\\elsewhere.test" })
            {
                var response = Send(HttpMethod.Get, "/reports/missing?errorRedirect=" + Uri.EscapeDataString(target), Admin);
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                Assert.Null(response.Headers.Location);
            }
        }
    }
}
