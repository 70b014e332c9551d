using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using PlantControlSystem.Service.DataContracts;

using Valtatia.BusinessCentral.Api.Extensions;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;
using Xunit;

namespace PcsPlugins.Tests
{
    public class BusinessCentralIntegrationTests
    {
        private const string TOKEN = "{\"access_token\":\"tok-1\",\"expires_in\":3600,\"token_type\":\"Bearer\"}";
        private const string CUSTOMERS = "{\"Customers\":[{\"No\":\"C1\",\"Name\":\"Ann's Deli\",\"AddressLine1\":\"1 High St\",\"AddressLine2\":\"Unit 2\",\"City\":\"Perth\",\"State\":\"WA\",\"PostCode\":\"6000\",\"PhoneNo\":\"0800\",\"Email\":\"ann@x.test\"},"
            + "{\"No\":\"C2\",\"Name\":\"Bo's Grill\",\"AddressLine1\":\"3 Low Rd\",\"City\":\"Fremantle\",\"State\":\"WA\",\"PostCode\":\"6160\"}]}";

        private static Dictionary<string, string> Parameters(LocalApi api) => new Dictionary<string, string>
        {
            ["CurrentClient"] = "Renvaria", ["BusinessCentralAuthorisationType"] = "OAuth2", ["TokenUri"] = api.BaseUrl + "token", ["ClientID"] = "client-1", ["Secret"] = "s",
            ["Scope"] = "bc", ["Scheme"] = "http", ["Host"] = "127.0.0.1", ["Port"] = new Uri(api.BaseUrl).Port.ToString(), ["Path"] = "api",
            ["CustomersEndpoint"] = "customers", ["DefaultCustomerType"] = "1", ["DefaultSuburbID"] = "2", ["DefaultStateID"] = "3"
        };

        /// <summary>
        /// The plug-in's own registrations (its test hook replaces them all), with the PCS [Config]
        /// mail addresses, the recording sync and one quick retry.
        /// </summary>
        private static Action<IServiceCollection> Services(RecordingSync rsSync) => sc =>
        {
            sc.AddTransient<ICustomersApi, GetCustomersApi<RenvariaCustomersResponse, ICustomersResponse<RenvariaCustomerResponse>>>();
            sc.AddSingleton<ISyncService>(rsSync);
            sc.AddTransient<Valtatia.PcsService.Common.INotificationService, Valtatia.BusinessCentral.BusinessCentralNotificationService>();
            sc.AddSingleton<Valtatia.BusinessCentral.IPcsConfigService>(new ConfigMailAddresses());
            sc.AddTransient<IJsonService, JsonService>();
            sc.AddSingleton<IUriBuilderService, UriBuilderService>();
            sc.AddBusinessCentralAuthorisation();
            sc.AddBusinessCentralApi(new BusinessCentralApiOptions { HttpClientMaxRetries = 1, HttpClientRetryDelay = TimeSpan.Zero });
        };

        private static (int, string) Answer(System.Net.HttpListenerRequest r, int intStatus, string strBody) => r.Url.AbsolutePath == "/token" ? (200, TOKEN) : (intStatus, strBody);

        [Fact]
        public async Task CustomerDownloadFromTheHostTakesATokenThenReadsTheCustomersAndSyncsThemIntoSms()
        {
            using (LocalApi api = new LocalApi(r => Answer(r, 200, CUSTOMERS)))
            using (TestHost host = new TestHost())
            using (new CapturedLog(host.Output))
            {
                Assert.Null(await host.RunAsync(typeof(CustomerDownload).Assembly, "CustomerDownload", Parameters(api)));

                Assert.Equal(new[] { "/token", "/api/customers" }, api.Requests.Select(r => r.Url.AbsolutePath));
                Assert.Equal("Bearer tok-1", api.Requests.Last().Headers["Authorization"]);
                Assert.Contains("Exception Caught in CustomerDownload.RunTaskAsync: System.Data.SqlClient.SqlException", host.Output.ToString());
                Assert.Contains("at Valtatia.PcsServicePlugins.BusinessCentralIntegration.General.SyncService.SyncCustomers", host.Output.ToString());
            }
        }

        [Fact]
        public async Task DownloadedCustomersBecomeSmsCompanyRowsForTheSync()
        {
            RecordingSync rsSync = new RecordingSync();
            using (LocalApi api = new LocalApi(r => Answer(r, 200, CUSTOMERS)))
            using (TestHost host = new TestHost())
            using (new CapturedLog(host.Output))
            {
                await new CustomerDownload(Services(rsSync)).RunTaskAsync(DateTime.Now, Parameters(api), host.Services);

                Assert.Equal(new[] { ("C1", "Ann's Deli", "1 High St, Unit 2", "Perth", "WA", "6000", "0800"), ("C2", "Bo's Grill", "3 Low Rd", "Fremantle", "WA", "6160", null) },
                    rsSync.Customers.Select(c => (c.IntegrationSystemCompanyID, c.CompanyName, c.CompanyAddress, c.Suburb, c.State, c.CompanyPostcode, c.CompanyTel)));
                Assert.Equal("customers", rsSync.Config.CustomersEndPoint);
                Assert.Contains("Exception Caught in CustomerDownload.RunTaskAsync: System.Data.SqlClient.SqlException", host.Output.ToString());
            }
        }

        [Fact]
        public async Task BasicAuthDownloadSendsUserAndPasswordWithNoTokenAddress()
        {
            RecordingSync rsSync = new RecordingSync();
            using (LocalApi api = new LocalApi(r => Answer(r, 200, CUSTOMERS)))
            using (TestHost host = new TestHost())
            using (new CapturedLog(host.Output))
            {
                Dictionary<string, string> dicParameters = Parameters(api);
                dicParameters["BusinessCentralAuthorisationType"] = "Basic";
                dicParameters.Remove("TokenUri");
                (dicParameters["User"], dicParameters["Password"]) = ("user", "pass");
                await new CustomerDownload(Services(rsSync)).RunTaskAsync(DateTime.Now, dicParameters, host.Services);

                System.Net.HttpListenerRequest request = Assert.Single(api.Requests);
                Assert.Equal("Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("user:pass")), request.Headers["Authorization"]);
                Assert.Equal(2, rsSync.Customers.Count);
            }
        }

        [Fact]
        public async Task FailingCustomerDownloadIsLoggedAndMailedAndNothingIsSynced()
        {
            RecordingSync rsSync = new RecordingSync();
            using (LocalApi api = new LocalApi(r => Answer(r, 500, "{\"error\":{\"code\":\"Internal_ServerError\",\"message\":\"Company not found\"}}")))
            using (TestHost host = new TestHost())
            using (new CapturedLog(host.Output))
            {
                await new CustomerDownload(Services(rsSync)).RunTaskAsync(DateTime.Now, Parameters(api), host.Services);

                const string ERROR = "An error occurred calling GetCustomersList. Status Code: InternalServerError Reason: Internal Server Error Error Code: Internal_ServerError Error Message: Company not found";
                Assert.Null(rsSync.Customers);
                Assert.Equal(2, api.Requests.Count(r => r.Url.AbsolutePath == "/api/customers"));
                Assert.Contains("ERROR " + ERROR, host.Output.ToString());
                string strMail = Assert.Single(host.Mails);
                Assert.Contains("Subject: Customer Download Failed", strMail);
                Assert.Contains("To: ops@x.test", strMail);
                Assert.Contains("ERROR: " + ERROR, strMail);
            }
        }

        /// <summary>
        /// Test helper: the PCS [Config] addresses of the summary mail (SQL Server is not here).
        /// </summary>
        private class ConfigMailAddresses : Valtatia.BusinessCentral.IPcsConfigService
        {
            public Task<string> GetValue(string strConfigKey, string strConnectionString) => Task.FromResult(strConfigKey == "SMTPEmailTo" ? "ops@x.test" : "pcs@x.test");
        }

        /// <summary>
        /// Test helper: keeps the customers the task hands to the plug-in's SMS sync, then runs it.
        /// (The plug-in keeps its container between runs, so a later run from the host meets this
        /// sync too.)
        /// </summary>
        private class RecordingSync : SyncService, ISyncService
        {
            public List<DbSmsCompany> Customers { get; private set; }

            public CustomerConfig Config { get; private set; }

            Task<Result> ISyncService.SyncCustomers(List<DbSmsCompany> clrCustomersResponse, IPluginDatabaseService pdsDatabase, CustomerConfig ccCustomerConfig)
            {
                (Customers, Config) = (clrCustomersResponse, ccCustomerConfig);
                return SyncCustomers(clrCustomersResponse, pdsDatabase, ccCustomerConfig);
            }
        }
    }
}
