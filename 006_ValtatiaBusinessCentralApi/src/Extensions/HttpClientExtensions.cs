using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral.Api.Extensions;

/// <summary>
/// Helpers for sending serialised JSON bodies over an HttpClient.
/// </summary>
internal static class HttpClientExtensions
{
    /// <summary>
    /// A stream is not totally required but fail safe
    /// </summary>
    /// <typeparam name="T">Payload <see cref="T"/></typeparam>
    /// <param name="httpClient">client calling the URI</param>
    /// <param name="httpRequestMessage">Complete Http Request Message</param>
    /// <param name="payload">Json Payload to be serialised and used by httpRequestMessage for content</param>
    /// <returns><see cref="HttpResponseMessage"/></returns>
    internal static async Task<HttpResponseMessage> SendAsStreamAsync<T>(this HttpClient httpClient, HttpRequestMessage httpRequestMessage, T payload) where T : class
    {
        var jsonByteArrayPayload = SerializeJson(payload);
        // Disposed when this method returns, which is only after SendAsync has completed and the
        // body has been sent.
        using var requestContent = new MemoryStream(jsonByteArrayPayload);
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
        // Default System.Text.Json options apply, so property names keep their C# casing unless
        // attributes say otherwise.
        string jsonString = JsonSerializer.Serialize(payload);
        return Encoding.UTF8.GetBytes(jsonString);
    }
}
