using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsServicePlugins.PosXeroSalesUpload;
using Xero.NetStandard.OAuth2.Model.Accounting;
using Xunit;

namespace PcsPlugins.Tests
{
    public class PosXeroSalesUploadTests
    {
        private const string SETTINGS = "Pcs.XeroInvoicingConfiguration={\"OrganisationID\":\"tenant-7\",\"ContactID\":\"6f0e2a56-2a8b-4a3e-9a55-5b1f0c9f1d01\"}";

        private static string Token(DateTime expiryUtc) => "Pcs.XeroOAuth2Token={\"access_token\":\"old-access\",\"refresh_token\":\"refresh-1\",\"expiry_utc\":\"" + expiryUtc.ToString("o") + "\"}";

        [Fact]
        public async Task UploadFromTheHostChecksItsXeroSettingsThenLoadsThePcsSales()
        {
            using (TestHost host = new TestHost("Pcs.POSXeroExportVersion=2", SETTINGS, Token(DateTime.UtcNow.AddHours(1))))
            {
                Assert.IsType<SqlException>(await host.RunAsync(typeof(UploadPosSales).Assembly, "UploadPosSales", new Dictionary<string, string> { ["DaysPrior"] = "3" }));
            }

            using (TestHost host = new TestHost("Pcs.POSXeroExportVersion=2", SETTINGS))
            {
                Assert.Null(await host.RunAsync(typeof(UploadPosSales).Assembly, "UploadPosSales", new Dictionary<string, string>()));
                Assert.Contains("ERROR Xero OAuth2 token not found", host.Output.ToString());
            }
        }

        /// <summary>The plug-in's own connection to the accounting API (internal classes), over the host's config.</summary>
        private static object Connect(TestHost host)
        {
            Assembly asmPlugin = typeof(UploadPosSales).Assembly;
            object objKeyStore = Activator.CreateInstance(asmPlugin.GetType("Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal.XeroOAuth2KeyStore"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { host.Services.GetService<IPluginConfigService>(), host.Services.GetService<IPluginLoggerService>() }, null);
            return Activator.CreateInstance(asmPlugin.GetType("Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal.XeroApi"), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { "tenant-7", objKeyStore }, null);
        }

        private static async Task<T> Call<T>(Type tType, object objTarget, string strMethod, params object[] aobjArgs)
        {
            MethodInfo miMethod = tType.GetMethod(strMethod, BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Task tTask = (Task)miMethod.Invoke(objTarget, aobjArgs);
            await tTask;
            return (T)tTask.GetType().GetProperty("Result").GetValue(tTask);
        }

        [Fact]
        public async Task ExpiredTokenIsRenewedThenTheLookupsAreReadWithTheNewOne()
        {
            List<string> lstBodies = new List<string>();
            using (LocalApi api = new LocalApi(r =>
            {
                lstBodies.Add(new StreamReader(r.InputStream).ReadToEnd());
                switch (r.Url.AbsolutePath)
                {
                    case "/connect/token": return (200, "{\"access_token\":\"new-access\",\"refresh_token\":\"refresh-2\",\"expires_in\":1800,\"token_type\":\"Bearer\"}");
                    case "/api/Contacts": return (200, "{\"Contacts\":[{\"ContactID\":\"6f0e2a56-2a8b-4a3e-9a55-5b1f0c9f1d01\",\"Name\":\"Cash sales\",\"AccountNumber\":\"CASH\"}]}");
                    case "/api/Accounts": return (200, "{\"Accounts\":[{\"Code\":\"090\",\"Name\":\"Bank\",\"EnablePaymentsToAccount\":true},{\"Code\":\"200\",\"Name\":\"Sales\"}]}");
                    default: return (200, "{\"TrackingCategories\":[{\"Name\":\"Store\",\"Options\":[{\"Name\":\"North\"}]}]}");
                }
            }))
            using (TestHost host = new TestHost(SETTINGS, Token(DateTime.UtcNow.AddMinutes(-5)), "Pcs.XeroOAuth2ClientID=app-1", "Pcs.XeroOAuth2ClientSecret=s3cret",
                $"Pcs.XeroOAuth2TokenUrl={api.BaseUrl}connect/token", $"Pcs.XeroApiUrl={api.BaseUrl}api"))
            {
                object objApi = Connect(host);
                Assert.True(await Call<bool>(objApi.GetType(), objApi, "ConnectToXero"));
                Type tXeroData = typeof(UploadPosSales).Assembly.GetType("Valtatia.PcsServicePlugins.PosXeroSalesUpload.XeroData");
                object objData = await Call<object>(tXeroData, null, "LoadAsync", objApi);

                var lstRequests = api.Requests.ToList();
                Assert.Equal(new[] { "/connect/token", "/api/Contacts", "/api/Accounts", "/api/TrackingCategories" }, lstRequests.Select(r => r.Url.AbsolutePath));
                Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("app-1:s3cret")), lstRequests[0].Headers["Authorization"]);
                Assert.Equal("grant_type=refresh_token&refresh_token=refresh-1", lstBodies[0]);
                Assert.All(lstRequests.Skip(1), r => Assert.Equal(("Bearer new-access", "tenant-7"), (r.Headers["Authorization"], r.Headers["xero-tenant-id"])));
                Assert.Contains("\"access_token\":\"new-access\",\"refresh_token\":\"refresh-2\"", host.Services.Settings["Pcs.XeroOAuth2Token"]);

                List<Account> lstAccounts = (List<Account>)tXeroData.GetProperty("Accounts").GetValue(objData);
                Assert.Equal(new[] { ("090", (bool?)true), ("200", null) }, lstAccounts.Select(a => (a.Code, a.EnablePaymentsToAccount)));
                Assert.Equal("CASH", Assert.Single((List<Contact>)tXeroData.GetProperty("Contacts").GetValue(objData)).AccountNumber);
                Assert.Equal("North", Assert.Single(Assert.Single((List<TrackingCategory>)tXeroData.GetProperty("TrackingCategories").GetValue(objData)).Options).Name);
            }
        }

        [Fact]
        public async Task RefusedTokenRenewalLeavesTheUploadUnconnected()
        {
            using (LocalApi api = new LocalApi(r => (400, "{\"error\":\"invalid_grant\"}")))
            using (TestHost host = new TestHost(SETTINGS, Token(DateTime.UtcNow.AddMinutes(-5)), $"Pcs.XeroOAuth2TokenUrl={api.BaseUrl}connect/token"))
            {
                object objApi = Connect(host);
                Assert.False(await Call<bool>(objApi.GetType(), objApi, "ConnectToXero"));
                Assert.Single(api.Requests);
                Assert.Contains("\"access_token\":\"old-access\"", host.Services.Settings["Pcs.XeroOAuth2Token"]);
            }
        }
    }
}
