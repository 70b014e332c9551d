using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Extensions
{
    internal static class HttpClientExtensions
    {


        /// <summary>
        /// Sends a request to the http client with the payload as the content and uses json media type. Generic to the entry pointed to payload (doesn't have to be root).
        /// </summary>
        internal static async Task<HttpResponseMessage> SendAsStreamAsync<T>(this HttpClient httpClient, HttpRequestMessage httpRequestMessage, T payload) where T : class
        {
            var json = SerializeJson(payload);

            // The stream is disposed when this method returns, which happens after SendAsync has
            // completed and the body has been read.
            using var requestContent = new MemoryStream(json);

            httpRequestMessage.Content = new StreamContent(requestContent);

            httpRequestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            return await httpClient.SendAsync(httpRequestMessage);
        }

        internal static async Task<HttpResponseMessage> GetWithSendAsync(this HttpClient httpClient, HttpRequestMessage httpRequestMessage)
        {
            return await httpClient.SendAsync(httpRequestMessage);
        }

        private static byte[] SerializeJson<T>(T payload) where T : class
        {
            // A null options argument means the default serializer settings apply: property names
            // stay as declared and the output is compact.
            string json = JsonSerializer.Serialize(payload, (JsonSerializerOptions)null);

            return Encoding.UTF8.GetBytes(json);
        }
    }
}
