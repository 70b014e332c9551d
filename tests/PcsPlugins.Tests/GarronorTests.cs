using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Response;
using Valtatia.PcsServicePlugins.Garronor.Lookups;
using Valtatia.PcsServicePlugins.Garronor.Services;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;
using Xunit;
using SyncProducts = Valtatia.PcsServicePlugins.Garronor.Tasks.SyncProducts;

namespace PcsPlugins.Tests
{
    public class GarronorTests
    {
        [Fact]
        public async Task SyncProductsFromTheHostReadsItsEmployeesFromSmsBeforeCallingTheApi()
        {
            using (LoopbackHostApi api = new LoopbackHostApi(r => (200, "{}")))
            using (TestHost host = new TestHost())
            using (new CapturedLog(host.Output))
            {
                var dicParameters = new Dictionary<string, string> { ["CurrentClient"] = "Garronor", ["Scheme"] = "http", ["BaseUri"] = api.Host, ["Path"] = "api", ["ApiKey"] = "k", ["SupplierId"] = "s", ["SmsEmployee"] = "1", ["SmsSalesRep"] = "2" };

                Assert.Null(await host.RunAsync(typeof(SyncProducts).Assembly, "SyncProducts", dicParameters));

                Assert.Contains("Exception Caught in SyncProducts.RunTaskAsync: System.Data.SqlClient.SqlException", host.Output.ToString());
                Assert.Empty(api.Requests);
            }
        }

        [Fact]
        public void ProductPageBecomesNewRowsThroughTheSyrelixTemplatesAndKeepsMatchedBarcodes()
        {
            const string PAGE = "{\"pagination\":{\"pageCount\":1},\"data\":[" +
                "{\"item_code\":\"G1\",\"item_name\":\"Pork loin\",\"unit_of_measure\":\"kg\",\"category\":\"Pork\",\"purchase_description\":\"Pork loin bulk\",\"purchase_unit_price\":\"9.90\",\"status\":\"active\",\"barcode\":\"9300000000017\"}," +
                "{\"item_code\":\"G2\",\"item_name\":\"Ham\",\"unit_of_measure\":\"EA\",\"purchase_unit_price\":\"\",\"status\":\"active\"}]}";
            ProductResponse prPage = JsonSerializer.Deserialize<ProductResponse>(PAGE);
            DbPcsProduct dppExisting = new DbPcsProduct { fldProductCode = "G2", fldProductEANBarcode = 2000000000123 };

            List<ProductMatch> lstMatches = new ProductMatchService().CreateProductMatches(prPage.Products, new[] { dppExisting }.ToLookup(p => p.fldProductCode),
                new DbPcsProductAdditional[0].ToLookup(a => a.ProductCode), new DbPcsProductExpiry[0].ToLookup(e => e.fldProductCode), new DbSmsProduct[0].ToLookup(p => p.ProductPLUCode));
            ProductMatch pmNew = lstMatches.Single(m => m.PcsProduct == null);
            pmNew.PcsProduct = new PcsProductService().CreatePcsProduct(pmNew, new PcsProductTemplate(), null);
            List<DbSmsProduct> lstSms = lstMatches.Select(m => new SmsProductService().CreateSmsProduct(m, new SmsProductTemplate())).ToList();

            Assert.Equal(("G1", "Pork loin", true, (bool?)true, (decimal?)9.90m), (pmNew.PcsProduct.fldProductCode, pmNew.PcsProduct.fldProductDescription, pmNew.PcsProduct.fldProductActive, pmNew.PcsProduct.fldProductWeightBase, pmNew.PcsProduct.fldPriceRetailCost));
            Assert.Same(dppExisting, lstMatches.Single(m => m.GarronorProduct.ItemCode == "G2").PcsProduct);
            Assert.Equal(new[] { ("G1", 0L), ("G2", 2000000000123L) }, lstSms.Select(s => (s.ProductPLUCode, s.ProductEANBarcode)));

            new PcsProductService().UpdatePcsProduct(lstMatches.Single(m => m.GarronorProduct.ItemCode == "G2"), new PcsProductTemplate(), dppExisting);
            Assert.False(dppExisting.fldProductWeightBase);
        }
    }
}
