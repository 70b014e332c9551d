using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.WPLoyaltyCardDownload.Internal
{
    /// <summary>
    /// GET requests to the shop's REST API with the X-API-Auth key, a wait of ApiRateLimit between
    /// calls and an optional cache-busting query parameter. A failed call throws ApiException with
    /// the code and message of the API's error body.
    /// </summary>
    internal class Rest
    {
        private DateTime _lastCall = DateTime.MinValue;

        public string WebsiteUrl { get; set; }

        public string ApiKey { get; set; }

        public TimeSpan ApiRateLimit { get; set; } = TimeSpan.Zero;

        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(15);

        public string UserAgent { get; set; } = "Valtatia-PcsService/" + typeof(Rest).Assembly.GetName().Version;

        public string CacheBustingParamName { get; set; } = "_t";

        public async Task<T> ProcessGetAsync<T>(string endpoint, Dictionary<string, string> queryParams)
        {
            TimeSpan wait = _lastCall + ApiRateLimit - DateTime.UtcNow;
            if (wait > TimeSpan.Zero)
                await Task.Delay(wait);

            Dictionary<string, string> query = new Dictionary<string, string>(queryParams);
            if (!string.IsNullOrEmpty(CacheBustingParamName))
                query[CacheBustingParamName] = DateTime.UtcNow.Ticks.ToString();
            string url = WebsiteUrl.TrimEnd('/') + "/" + endpoint.TrimStart('/')
                + (query.Count > 0 ? "?" + string.Join("&", query.Select(x => Uri.EscapeDataString(x.Key) + "=" + Uri.EscapeDataString(x.Value))) : "");

            using (HttpClient client = new HttpClient { Timeout = Timeout })
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                request.Headers.Add("X-API-Auth", ApiKey);
                request.Headers.TryAddWithoutValidation("User-Agent", UserAgent);
                try
                {
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        string body = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            JObject error = null;
                            try { error = JObject.Parse(body); } catch (JsonException) { }
                            throw new ApiException((string)error?["message"] ?? $"{(int)response.StatusCode} {response.ReasonPhrase}", (string)error?["code"], (int)response.StatusCode);
                        }
                        return JsonConvert.DeserializeObject<T>(body);
                    }
                }
                finally
                {
                    _lastCall = DateTime.UtcNow;
                }
            }
        }
    }
}
