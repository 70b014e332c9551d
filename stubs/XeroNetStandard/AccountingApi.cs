// Stand-in for the accounting API client (Xero.NetStandard.OAuth2.Api.AccountingApi): the calls the
// POS sales upload makes, sent as HTTP requests to the base address it is built with, with the
// bearer token and tenant id headers the API takes.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xero.NetStandard.OAuth2.Exceptions;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace Xero.NetStandard.OAuth2.Api
{
    public class AccountingApi
    {
        private static readonly HttpClient s_hcClient = new HttpClient();
        private static readonly JsonSerializerSettings s_jssSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        private readonly string m_strBasePath;

        /// <summary>basePath: the API's root, e.g. https://api.xero.com/api.xro/2.0</summary>
        public AccountingApi(string basePath)
        {
            m_strBasePath = basePath.TrimEnd('/');
        }

        public Task<Contacts> GetContactsAsync(string accessToken, string xeroTenantId) => SendAsync<Contacts>(HttpMethod.Get, "Contacts", accessToken, xeroTenantId, null, null);

        public Task<Accounts> GetAccountsAsync(string accessToken, string xeroTenantId) => SendAsync<Accounts>(HttpMethod.Get, "Accounts", accessToken, xeroTenantId, null, null);

        public Task<TrackingCategories> GetTrackingCategoriesAsync(string accessToken, string xeroTenantId) => SendAsync<TrackingCategories>(HttpMethod.Get, "TrackingCategories", accessToken, xeroTenantId, null, null);

        public Task<Invoices> CreateInvoicesAsync(string accessToken, string xeroTenantId, Invoices invoices, bool? summarizeErrors = null, int? unitdp = null, string idempotencyKey = null) =>
            SendAsync<Invoices>(HttpMethod.Put, "Invoices" + Query(summarizeErrors), accessToken, xeroTenantId, invoices, idempotencyKey);

        public Task<CreditNotes> CreateCreditNotesAsync(string accessToken, string xeroTenantId, CreditNotes creditNotes, bool? summarizeErrors = null, int? unitdp = null, string idempotencyKey = null) =>
            SendAsync<CreditNotes>(HttpMethod.Put, "CreditNotes" + Query(summarizeErrors), accessToken, xeroTenantId, creditNotes, idempotencyKey);

        public Task<Payments> CreatePaymentsAsync(string accessToken, string xeroTenantId, Payments payments, bool? summarizeErrors = null, string idempotencyKey = null) =>
            SendAsync<Payments>(HttpMethod.Put, "Payments" + Query(summarizeErrors), accessToken, xeroTenantId, payments, idempotencyKey);

        private static string Query(bool? summarizeErrors) => summarizeErrors.HasValue ? "?summarizeErrors=" + summarizeErrors.Value.ToString().ToLowerInvariant() : string.Empty;

        private async Task<T> SendAsync<T>(HttpMethod method, string path, string accessToken, string xeroTenantId, object body, string idempotencyKey)
        {
            using (HttpRequestMessage request = new HttpRequestMessage(method, m_strBasePath + "/" + path))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
                request.Headers.Add("xero-tenant-id", xeroTenantId);
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                if (idempotencyKey != null)
                    request.Headers.Add("Idempotency-Key", idempotencyKey);
                if (body != null)
                    request.Content = new StringContent(JsonConvert.SerializeObject(body, s_jssSettings), Encoding.UTF8, "application/json");
                using (HttpResponseMessage response = await s_hcClient.SendAsync(request))
                {
                    string content = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                        throw new ApiException((int)response.StatusCode, $"Error calling {path}: {response.ReasonPhrase}", content);
                    return JsonConvert.DeserializeObject<T>(content, s_jssSettings);
                }
            }
        }
    }
}
