/*
 * Adds HttpClient helpers that send a request and return the raw response without checking its
 * status code. PostAsStreamAsync serialises the payload to UTF-8 JSON bytes, wraps them in a
 * memory stream and posts them with a JSON content type.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.Json;
using System.Text;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.Syrelix.Extensions;

public static class HttpClientExtensions
{
    public static async Task<HttpResponseMessage> PostAsStreamAsync<T>(this HttpClient httpClient, Uri uri, T payload) where T : class
    {
        var serializedPayload = SerializeJson(payload);

        using var requestContent = new MemoryStream(serializedPayload);

        var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, uri)

        {
            Content = new StreamContent(requestContent)
        };

        httpRequestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

        // Awaited here so the memory stream, disposed when the method exits, stays alive while the
        // body is being sent.
        return await httpClient.SendAsync(httpRequestMessage);
    }

    public static async Task<HttpResponseMessage> GetWithSendAsync(this HttpClient httpClient, HttpRequestMessage httpRequestMessage)
    {
        return await httpClient.SendAsync(httpRequestMessage);
    }

    private static byte[] SerializeJson<T>(T payload) where T : class
    {
        // Passing null options makes the serializer use its default settings.
        var json = JsonSerializer.Serialize<T>(payload, (JsonSerializerOptions)null);

        return Encoding.UTF8.GetBytes(json);
    }
}
