using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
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

        [Fact]
        public void DuplicateReceivingLinesArePatchedDownToTheStoredQuantityInTotal()
        {
            // Stand-ins for the stored rows, which the plug-in only builds from a SQL reader.
            DbSmsProduct product = (DbSmsProduct)FormatterServices.GetUninitializedObject(typeof(DbSmsProduct));
            typeof(DbSmsProduct).GetField("m_strIntegrationSystemProductID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(product, "I1");
            DbSmsOrdersDetails line = (DbSmsOrdersDetails)FormatterServices.GetUninitializedObject(typeof(DbSmsOrdersDetails));
            (line.Product, line.OrderItemQuantity) = (product, 3m);
            DbSmsOrders order = new DbSmsOrders { OrderID = 7, CompanyID = 1, OrderLines = new List<DbSmsOrdersDetails> { line } };
            ReceivingLinesDictionary<ReceivingLineList> dicDuplicates = new ReceivingLinesDictionary<ReceivingLineList>
            {
                [new ReceivingLinesKey("PO1", "RR1")] = new ReceivingLineList { new RetailReceivingLine { LineNo = 10000, ItemNo = "I1", OrderedQty = 4 }, new RetailReceivingLine { LineNo = 20000, ItemNo = "I1", OrderedQty = 4 } }
            };
            RequestDictionary<List<PatchRetailReceivingLine>> dicPatches = new RequestDictionary<List<PatchRetailReceivingLine>>();

            new SyncDuplicatesService().SyncDuplicates(dicDuplicates, dicPatches, new RequestDictionary<List<CreateRetailReceivingLineOverReceipt>>(), new Dictionary<string, DbSmsOrders> { ["PO1"] = order }, null);

            Assert.Equal(new[] { ("10000", 3m), ("20000", 0m) }, Assert.Single(dicPatches.Values).Select(p => (p.LineNo, p.Quantity)));
        }
    }
}
