using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral.Api.Client;

/// <summary>
/// Typed HttpClient for the OAuth2 token endpoint (client-credentials grant).
/// </summary>
public class AuthorisationClient
{
    private readonly HttpClient _httpClient;

    public AuthorisationClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public Task<HttpResponseMessage> RequestAccessTokenAsync(string clientID, string clientSecret, IEnumerable<string> scopes, Uri tokenRequestUri)
    {
        var form = new FormUrlEncodedContent(new[]
        {
            new KeyValuePair<string, string>("grant_type", "client_credentials"),
            new KeyValuePair<string, string>("client_id", clientID),
            new KeyValuePair<string, string>("client_secret", clientSecret),
            new KeyValuePair<string, string>("scope", string.Join(" ", scopes))
        });
        return _httpClient.PostAsync(tokenRequestUri, form);
    }
}
