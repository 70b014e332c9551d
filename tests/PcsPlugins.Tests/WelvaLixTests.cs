using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.WelvaLix;
using Xunit;

namespace PcsPlugins.Tests
{
    public class WelvaLixTests
    {
        [Fact]
        public async Task DownloadDataTaskStartsFromTheHostAndReadsItsApiSettingsFromSms()
        {
            using (TestHost host = new TestHost())
            {
                // The API address and login are SMS [Config] values, so the run stops at SMS.
                Assert.IsType<SqlException>(await host.RunAsync(typeof(GAPImportDataTasks).Assembly, "GAPImportDataTasks", new Dictionary<string, string>()));
            }
        }

        [Fact]
        public async Task OrdersAreReadWithTheirDetailsUnderBasicAuth()
        {
            using (LocalApi api = new LocalApi(r => r.Url.AbsolutePath == "/Orders"
                ? (200, "{\"list\":[{\"orderID\":7,\"supplierName\":\"Store 5\"}]}")
                : (200, "{\"details\":[{\"plu\":\"123\",\"cartons\":2,\"cartonQuantity\":12,\"units\":3}]}")))
            {
                List<Valtatia.PcsServicePlugins.WelvaLix.Model.GAPOrder> lstOrders = await new GAPAPI(api.BaseUrl, "user", "pass").GetOrders("5");

                Valtatia.PcsServicePlugins.WelvaLix.Model.GAPOrder order = Assert.Single(lstOrders);
                Assert.Equal("Store 5", order.supplierName);
                Assert.Equal("123", Assert.Single(order.details).plu);
                Assert.Equal(new[] { "/Orders", "/Order/id/7" }, api.Requests.Select(r => r.Url.AbsolutePath));
                Assert.Equal("5", api.Requests.First().QueryString["StoreID"]);
                Assert.All(api.Requests, r => Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("user:pass")), r.Headers["Authorization"]));
            }
        }

        [Fact]
        public async Task FailingApiCallIsNotTakenForNoOrders()
        {
            using (LocalApi api = new LocalApi(r => (500, "<html>error</html>")))
            {
                await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => new GAPAPI(api.BaseUrl, "user", "pass").GetOrders());
            }
        }

        [Fact]
        public async Task UnreadableProductCountIsNotTakenForNoChanges()
        {
            using (LocalApi api = new LocalApi(r => (200, "{\"totalCount\":")))
            {
                await Assert.ThrowsAnyAsync<Exception>(() => new GAPAPI(api.BaseUrl, "user", "pass").GetProductCounts(new DateTime(2024, 3, 5)));
            }
        }

        [Fact]
        public void CsvExportDoublesQuotesInsideText()
        {
            System.Data.DataTable dtData = new System.Data.DataTable();
            dtData.Columns.Add("Name", typeof(string));
            dtData.Columns.Add("Qty", typeof(int));
            dtData.Rows.Add("12\" ruler", 2);
            string strPath = System.IO.Path.GetTempFileName();
            try
            {
                GeneralMethods.ExportTableToCSV(strPath, dtData);
                Assert.Equal("Name,Qty\r\n\"12\"\" ruler\",2\r\n", System.IO.File.ReadAllText(strPath));
            }
            finally
            {
                System.IO.File.Delete(strPath);
            }
        }
    }
}
