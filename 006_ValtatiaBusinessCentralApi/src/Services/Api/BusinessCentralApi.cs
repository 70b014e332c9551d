/*
 * Facade that authorises each Business Central call. Every method first gets a token through
 * IAuthorisationService, then passes the token type and value, the URI and any body to
 * IBusinessCentralClient. Nothing is cached here: OAuth2 tokens are reused only through
 * OAuth2AuthService's cache, and Basic tokens are rebuilt on each call.
 */
using Valtatia.BusinessCentral.Api.Client;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Services.Authorisation;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral.Api.Services.Api;

/// <inheritdoc />
public class BusinessCentralApi : IBusinessCentralApi
{
    private readonly IBusinessCentralClient _businessCentralApiClient;
    private readonly IAuthorisationService _authorisationService;
    public BusinessCentralApi(IBusinessCentralClient businessCentralApiClient, IAuthorisationService authorisationService)
    {
        _businessCentralApiClient = businessCentralApiClient;
        _authorisationService = authorisationService;
    }

    /// <inheritdoc />
    public async Task<HttpResponseMessage> GetAsync(Uri uri, AccessTokenRequest accessTokenRequest)
    {
        // Validation and token errors are thrown here, so no HTTP request is sent when
        // authorisation fails.
        var accessToken = await _authorisationService.RequestAuthorisationTokenAsync(accessTokenRequest);
        var response = await _businessCentralApiClient.GetAsync(uri, accessToken.TokenType, accessToken.AccessToken);
        // The response is returned as is, with no status check, so the caller owns it and must
        // dispose it.
        return response;
    }

    /// <inheritdoc />
    public async Task<HttpResponseMessage> PostAsync<T>(Uri uri, AccessTokenRequest accessTokenRequest, T postRequest) where T : class
    {
        var accessToken = await _authorisationService.RequestAuthorisationTokenAsync(accessTokenRequest);
        var response = await _businessCentralApiClient.PostAsync<T>(uri, accessToken.TokenType, accessToken.AccessToken, postRequest);
        return response;
    }

    /// <inheritdoc />
    public async Task<HttpResponseMessage> PatchAsync<T>(Uri uri, AccessTokenRequest accessTokenRequest, T patchRequest) where T : class
    {
        var accessToken = await _authorisationService.RequestAuthorisationTokenAsync(accessTokenRequest);
        var response = await _businessCentralApiClient.PatchAsync<T>(uri, accessToken.TokenType, accessToken.AccessToken, patchRequest);
        return response;
    }
}
