using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.MiteRo.BusinessCentral;
using Xunit;

namespace PcsPlugins.Tests
{
    public class MiteRoBusinessCentralTests
    {
        private static readonly Dictionary<string, string> PARAMETERS = new Dictionary<string, string>
        {
            ["BaseUri"] = "http://127.0.0.1", ["User"] = "u", ["Pass"] = "p", ["CompanyId"] = "C1", ["Status"] = "Released", ["Environment"] = "prod",
            ["EmployeeCode"] = "1", ["SalesRepCode"] = "2", ["DownloadPeriodStartTime"] = "00:00", ["DownloadPeriodEndTime"] = "23:59"
        };

        [Theory]
        [InlineData("DownloadPurchaseOrders", "DownloadBusinessCentralPurchaseOrders")]
        [InlineData("UploadRetailReceivingLines", "PatchPurchaseOrders")]
        public async Task TasksFromTheHostLoadTheirSettingsFromSmsBeforeAnyApiCall(string strTask, string strLogName)
        {
            using (TestHost host = new TestHost())
            {
                Assert.Null(await host.RunAsync(typeof(DownloadPurchaseOrders).Assembly, strTask, PARAMETERS));

                Assert.Contains("Fatal Exception occurred in " + strLogName + ".RunTaskAsync: System.Data.SqlClient.SqlException", host.Output.ToString());
            }
        }

        [Fact]
        public void SchemaSourceSuppliesTheSmsColumnsThePlugInKeepsAndNoPcsTables()
        {
            Valtatia.DatabaseUpgrade.Database dbSms = Valtatia.DatabaseUpgrade.Schema.LoadSchemaFromString(new DatabaseSchemaSource().GetSmsDatabaseSchemaXml());

            Assert.Equal(new[] { "Orders", "OrdersDetails", "Company", "Product" }, dbSms.Tables.Select(t => t.TableName));
            Assert.Contains(dbSms.Tables[1].Columns, c => c.FieldName == "ExternalOrderLineID");
            Assert.Empty(Valtatia.DatabaseUpgrade.Schema.LoadSchemaFromString(new DatabaseSchemaSource().GetPcsDatabaseSchemaXml()).Tables);
        }
    }
}
