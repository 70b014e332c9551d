using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Valtatia.BusinessCentral.Api.Extensions;

namespace Valtatia.BusinessCentral.Api.Client;

/// <summary>
/// Typed HttpClient for the ERP web API: each call carries the token in its Authorization header
/// and sends bodies as JSON.
/// </summary>
public class BusinessCentralClient : IBusinessCentralClient
{
    private readonly HttpClient _httpClient;

    public BusinessCentralClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public Task<HttpResponseMessage> GetAsync(Uri uri, string tokenType, string accessToken)
    {
        return _httpClient.GetWithSendAsync(CreateRequest(HttpMethod.Get, uri, tokenType, accessToken));
    }

    public Task<HttpResponseMessage> PostAsync<T>(Uri uri, string tokenType, string accessToken, T payload) where T : class
    {
        return _httpClient.SendAsStreamAsync(CreateRequest(HttpMethod.Post, uri, tokenType, accessToken), payload);
    }

    /// <summary>
    /// The API only accepts a PATCH with an If-Match header; "*" updates whatever version is stored.
    /// </summary>
    public Task<HttpResponseMessage> PatchAsync<T>(Uri uri, string tokenType, string accessToken, T payload) where T : class
    {
        var request = CreateRequest(new HttpMethod("PATCH"), uri, tokenType, accessToken);
        request.Headers.IfMatch.Add(EntityTagHeaderValue.Any);
        return _httpClient.SendAsStreamAsync(request, payload);
    }

    private static HttpRequestMessage CreateRequest(HttpMethod method, Uri uri, string tokenType, string accessToken)
    {
        var request = new HttpRequestMessage(method, uri);
        request.Headers.Authorization = new AuthenticationHeaderValue(tokenType, accessToken);
        return request;
    }
}
