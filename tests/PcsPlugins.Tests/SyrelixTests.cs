using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Syrelix.Api;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Contracts.Response;
using Valtatia.PcsServicePlugins.Syrelix.Database.PCS;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using Valtatia.PcsServicePlugins.Syrelix.Lookups;
using Valtatia.PcsServicePlugins.Syrelix.ProductTemplates;
using Valtatia.PcsServicePlugins.Syrelix.Services;
using Valtatia.PcsServicePlugins.Syrelix.Services.FunctionServices.Garronor;
using Valtatia.PcsServicePlugins.Syrelix.Tasks;
using Xunit;

namespace PcsPlugins.Tests
{
    public class SyrelixTests
    {
        private static string Products(int intPage) => intPage == 1
            ? "{\"pagination\":{\"pageCount\":2},\"data\":[{\"item_code\":\"P100\",\"item_name\":\"Beef mince\",\"unit_of_measure\":\"KG\",\"category\":\"Beef\",\"purchase_description\":\"Beef mince 5kg\",\"purchase_unit_price\":\"12.50\",\"status\":\"Active\",\"bin_location\":\"a-01\",\"weight_input\":\"Yes\"}]}"
            : "{\"pagination\":{\"pageCount\":2},\"data\":[{\"item_code\":\"P200\",\"item_name\":\"Lamb rack\",\"unit_of_measure\":\"EA\",\"purchase_unit_price\":\"\",\"status\":\"Inactive\",\"bin_location\":null,\"weight_input\":\"\"}]}";

        private static Dictionary<string, string> Parameters(LoopbackHostApi api) => new Dictionary<string, string>
        {
            ["CurrentClient"] = "Garronor", ["Scheme"] = "http", ["BaseUri"] = api.Host, ["Path"] = "api/v1", ["APIKey"] = "key-1", ["SupplierId"] = "sup-9",
            ["MaxRetryAttempts"] = "1", ["ResendDelaySeconds"] = "0", ["ProductsEndpoint"] = "products",
            ["SmsTemplateProduct"] = "TPL", ["PcsTemplateProduct"] = "TPL", ["DefaultProductArea"] = "3", ["DefaultProductLocation"] = "4"
        };

        [Fact]
        public async Task SyncProductsFromTheHostDownloadsEveryPageThenReadsThePcsProducts()
        {
            using (LoopbackHostApi api = new LoopbackHostApi(r => (200, Products(r.QueryString["page"] == "2" ? 2 : 1))))
            using (TestHost host = new TestHost())
            using (new CapturedLog(host.Output))
            {
                Assert.Null(await host.RunAsync(typeof(SyncProducts).Assembly, "SyncProducts", Parameters(api)));

                Assert.Equal(new[] { "/api/v1/products", "/api/v1/products?page=2" }, api.Requests.Select(r => r.Url.PathAndQuery));
                Assert.All(api.Requests, r => Assert.Equal(("key-1", "sup-9"), (r.Headers["api-key"], r.Headers["supplier-id"])));
                Assert.Contains("Exception Caught in SyncProducts.RunTaskAsync: System.Data.SqlClient.SqlException", host.Output.ToString());
            }
        }

        [Fact]
        public async Task DownloadedProductsBecomeNewPcsAndSmsProductRows()
        {
            using (LoopbackHostApi api = new LoopbackHostApi(r => (200, Products(r.QueryString["page"] == "2" ? 2 : 1))))
            {
                ProductConfig pcConfig = new ProductConfig(Parameters(api));
                SyrelixClient scClient = new SyrelixClient(new HttpClient(), new JsonService(), new UriBuilderService(new GarronorFunctionsService()));
                (List<ProductsResponse> lstPages, List<FluentResults.Result> lstErrors) = await scClient.DownloadProducts(pcConfig);

                var pcsLocations = new LowerCaseKeyDictionary<DbPcsProductLocation>();
                pcsLocations.Add("A-01", new DbPcsProductLocation { fldProductLocationID = 21 });
                var smsLocations = new LowerCaseKeyDictionary<DbSmsProductLocation>();
                smsLocations.Add("A-01", new DbSmsProductLocation { ProductLocationID = 31 });
                var lstRows = lstPages.SelectMany(p => p.Products).Select(p =>
                {
                    ProductMatch pmMatch = new ProductMatch(p, null, null, null, null);
                    pmMatch.PcsProduct = new PcsProductService().CreatePcsProduct(pmMatch, pcsLocations, pcConfig, new PcsProductTemplate(), null);
                    return (pmMatch.PcsProduct, new SmsProductService().CreateSmsProduct(pmMatch, smsLocations, pcConfig, new SmsProductTemplate()));
                }).ToList();

                Assert.Empty(lstErrors);
                Assert.Equal(new[] { ("P100", "Beef mince", true, (bool?)true, (decimal?)12.50m, (long?)21), ("P200", "Lamb rack", false, false, 0m, 4) },
                    lstRows.Select(r => (r.Item1.fldProductCode, r.Item1.fldProductDescription, r.Item1.fldProductActive, r.Item1.fldProductWeightBase, r.Item1.fldProductValue, r.Item1.fldProductLocationID)));
                Assert.Equal(new[] { ("P100", "Beef mince 5kg", false, true, (int?)31), ("P200", null, true, false, 3) },
                    lstRows.Select(r => (r.Item2.ProductPLUCode, r.Item2.ProductDescription, r.Item2.ProductInactive, r.Item2.ProductWeightBased, r.Item2.ProductLocationID)));
            }
        }

        [Fact]
        public void UpdatedSmsProductKeepsItsStockCostAndSyncTimes()
        {
            using (LoopbackHostApi api = new LoopbackHostApi(r => (200, "{}")))
            {
                DateTime dtSynced = new DateTime(2024, 3, 15, 10, 30, 0);
                DbSmsProduct smsProduct = new DbSmsProduct { ProductPLUCode = "P100", ProductCost = 7.25m, ProductCurrentWeight = 120.5m, ProductCurrentQTY = 14m,
                    ProductLastSyncBL = dtSynced, ProductLastSyncBN = dtSynced, ProductLastSyncFS = dtSynced };
                ProductMatch pmMatch = new ProductMatch(new ProductResponse { ItemCode = "P100", ItemName = "Beef mince", Status = "Active", BinLocation = "a-01" }, null, null, null, smsProduct);

                new SmsProductService().UpdateSmsProduct(pmMatch, new LowerCaseKeyDictionary<DbSmsProductLocation>(), new ProductConfig(Parameters(api)), new SmsProductTemplate(), smsProduct);

                Assert.Equal("Beef mince", smsProduct.ProductDescription);
                Assert.Equal(((decimal?)7.25m, (decimal?)120.5m, (decimal?)14m), (smsProduct.ProductCost, smsProduct.ProductCurrentWeight, smsProduct.ProductCurrentQTY));
                Assert.Equal(new DateTime?[] { dtSynced, dtSynced, dtSynced }, new[] { smsProduct.ProductLastSyncBL, smsProduct.ProductLastSyncBN, smsProduct.ProductLastSyncFS });
            }
        }

        [Fact]
        public async Task FailingProductDownloadIsLoggedAndMailed()
        {
            using (LoopbackHostApi api = new LoopbackHostApi(r => (500, "{}")))
            using (TestHost host = new TestHost())
            using (new CapturedLog(host.Output))
            {
                await new SyncProducts(s => s.AddSingleton<IPcsConfigService>(new MailAddresses())).RunTaskAsync(DateTime.Now, Parameters(api), host.Services);

                Assert.Equal(2, api.Requests.Count);
                Assert.Contains("ERROR Failed to download products. Status code: InternalServerError", host.Output.ToString());
                string strMail = Assert.Single(host.Mails);
                Assert.Contains("Subject: Product Sync Results", strMail);
                Assert.Contains("ERROR: Failed to download products. Status code: InternalServerError", strMail);
            }
        }
    }
}
