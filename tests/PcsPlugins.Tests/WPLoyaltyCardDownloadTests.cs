using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.WPLoyaltyCardDownload.Tasks;
using Xunit;

namespace PcsPlugins.Tests
{
    public class WPLoyaltyCardDownloadTests
    {
        private const string PAGE1 = "{\"page\":1,\"total_pages\":2,\"members\":[{\"membership_number\":\"M1\",\"first_name\":\"Ann\",\"last_name\":\"Lee\",\"email\":\"ann@x.test\",\"signed_up_at\":\"2024-02-01T10:00:00+00:00\"}]}";
        private const string PAGE2 = "{\"page\":2,\"total_pages\":2,\"members\":[{\"membership_number\":\"M2\",\"first_name\":\"Bo\",\"last_name\":\"Ng\",\"email\":\"bo@x.test\",\"signed_up_at\":\"2024-02-02T10:00:00+00:00\"}]}";

        private static Dictionary<string, string> Parameters(LocalApi api) => new Dictionary<string, string> { ["WebsiteUrl"] = api.BaseUrl, ["ApiKey"] = "key-1" };

        [Fact]
        public async Task DownloadsEveryPageSinceTheWatermarkThenChecksTheCardsInPcs()
        {
            using (LocalApi api = new LocalApi(r => (200, r.QueryString["page"] == "1" ? PAGE1 : PAGE2)))
            using (TestHost host = new TestHost("Pcs.POSWpLoyaltyCardDownloadLastSignupDateTime=2024-01-01T00:00:00"))
            {
                System.Exception ex = await host.RunAsync(typeof(WPLoyaltyCardDownloadTask).Assembly, "WPLoyaltyCardDownloadTask", Parameters(api));

                // Cards came back from both pages, so the task went on to look them up in PCS.
                Assert.IsType<SqlException>(ex);
                Assert.Equal(new[] { "1", "2" }, api.Requests.Select(r => r.QueryString["page"]));
                Assert.All(api.Requests, r =>
                {
                    Assert.Equal("/wp-json/obvoria/v1/members", r.Url.AbsolutePath);
                    Assert.Equal("key-1", r.Headers["X-API-Auth"]);
                    Assert.Equal("50", r.QueryString["per_page"]);
                    Assert.StartsWith("2024-01-01T00:00:00", r.QueryString["signed_up_after"]);
                });
            }
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData("", false)]
        public async Task CacheBustingIsOnByDefaultAndAnEmptyNameTurnsItOff(string strName, bool bBusted)
        {
            using (LocalApi api = new LocalApi(r => (401, "{\"code\":\"rest_forbidden\",\"message\":\"No\"}")))
            using (TestHost host = new TestHost())
            {
                Dictionary<string, string> dicParameters = Parameters(api);
                if (strName != null)
                    dicParameters["CacheBustingParamName"] = strName;
                await host.RunAsync(typeof(WPLoyaltyCardDownloadTask).Assembly, "WPLoyaltyCardDownloadTask", dicParameters);

                Assert.Equal(bBusted, Assert.Single(api.Requests).QueryString["_t"] != null);
            }
        }

        [Fact]
        public async Task RefusedApiCallStopsTheTaskWithTheApiMessageAndKeepsTheWatermark()
        {
            using (LocalApi api = new LocalApi(r => (401, "{\"code\":\"rest_forbidden\",\"message\":\"Sorry, you are not allowed to do that.\"}")))
            using (TestHost host = new TestHost())
            {
                System.Exception ex = await host.RunAsync(typeof(WPLoyaltyCardDownloadTask).Assembly, "WPLoyaltyCardDownloadTask", Parameters(api));

                Assert.Equal("ApiException", ex.GetType().Name);
                Assert.Equal("Sorry, you are not allowed to do that.", ex.Message);
                Assert.Single(api.Requests);
                Assert.Null(host.Services.Settings["Pcs.POSWpLoyaltyCardDownloadLastSignupDateTime"]);
            }
        }
    }
}
