/*
 * Gets OAuth2 access tokens from a token endpoint and caches them per credential set. Each call
 * takes a one-slot semaphore and checks the cache under a key hashed from the request. On a miss
 * it calls AuthorisationClient: an error body is copied into a failed result, and a new token is
 * cached until five minutes before it expires. Exceptions are caught and returned as
 * ErrorWithException failures.
 */
using Valtatia.BusinessCentral.Api.Client;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Api.Responses;
using Valtatia.BusinessCentral.Api.FluentResults;
using Valtatia.BusinessCentral.Api.FluentResults.Authorisation;
using FluentResults;
using LazyCache;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral.Api.Services.Authorisation;

/// <inheritdoc />
public class OAuth2AuthService : ITokenService
{
    private readonly AuthorisationClient _authorisationClient;
    private readonly IAppCache _lazyCache;
    private const string TokenKey = "current-outh2-token";

    /// <summary>
    /// Has one slot, so calls on this instance run one at a time, even for different credentials. A
    /// second caller with the same credentials waits, then finds the token the first caller cached.
    /// </summary>
    private readonly SemaphoreSlim _semaphoreSlim;

    public OAuth2AuthService(AuthorisationClient businessCentralClient, IAppCache appCache)
    {
        _authorisationClient = businessCentralClient;
        _lazyCache = appCache;
        _semaphoreSlim = new SemaphoreSlim(1, 1);
    }

    public async Task<Result<AccessTokenResponse>> GetTokenAsync(AccessTokenRequest accessTokenRequest)
    {
        await _semaphoreSlim.WaitAsync();
        try
        {
            var cacheKey = GetCacheKey(accessTokenRequest);
            var cachedAccessToken = await _lazyCache.GetAsync<AccessTokenResponse>(cacheKey);
            if (cachedAccessToken != null)
                return Result.Ok(cachedAccessToken);

            // The response is disposed when the method exits, after its body has been read on
            // every path.
            using var response = await _authorisationClient.RequestAccessTokenAsync(accessTokenRequest.ClientID, accessTokenRequest.ClientSecret, accessTokenRequest.GetScopes(), accessTokenRequest.TokenRequestUri);
            if (!response.IsSuccessStatusCode)
            {
                // The error body is read into the API contract type, then copied field by field,
                // including a new ErrorCodes list, into the type that callers see.
                var errorResponse = await JsonSerializer.DeserializeAsync<Contracts.Authorisation.Api.Responses.AccessTokenErrorResponse>((await response.Content.ReadAsStreamAsync()));
                if(errorResponse != null)
                    return Result.Fail(new ErrorWithOAuthError($"Call to the token endpoint failed. Status Code: {response.StatusCode}, Reason: {response.ReasonPhrase}", new Contracts.Authorisation.Assembly.Responses.AccessTokenErrorResponse()
                    {
                        CorrelationID = errorResponse.CorrelationID,
                        Error = errorResponse.Error,
                        ErrorCodes = errorResponse.ErrorCodes?.Select(x => x).ToList(),
                        ErrorDescription = errorResponse.ErrorDescription,
                        ErrorUri = errorResponse.ErrorUri,
                        Timestamp = errorResponse.Timestamp,
                        TraceID = errorResponse.TraceID
                    }));

                // Reached when the error body deserialises to null; a body that is not JSON throws
                // instead and ends in the catch below.
                return Result.Fail($"Call to the token endpoint failed. Status Code: {response.StatusCode}, Reason: {response.ReasonPhrase}");
            }

            var accessToken = await JsonSerializer.DeserializeAsync<AccessTokenResponse>((await response.Content.ReadAsStreamAsync()));

            //ensure token expires before we do
            var convertedExpiresIn = TimeSpan.FromSeconds(accessToken.ExpiresIn);
            // For example, ExpiresIn 3600 gives 60 minutes, so the cache entry expires 55 minutes
            // from now.
            var minutes = convertedExpiresIn.TotalMinutes - 5;
            _lazyCache.Add(cacheKey, accessToken, new MemoryCacheEntryOptions { AbsoluteExpiration = DateTimeOffset.Now.AddMinutes(minutes) });
            return Result.Ok(accessToken);
        }
        catch (Exception ex)
        {
            return Result.Fail(new ErrorWithException("Exception caught in OAuth2AuthService.GetToken. Message: " + ex.Message, ex));
        }
        finally
        {
            // Released on every path, including early returns and caught exceptions, so the next
            // waiting caller can go on.
            _semaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Joins ClientID, ClientSecret, the space-separated scopes and the token URI with newlines,
    /// then hashes them with SHA-256. Each distinct credential set gets its own entry, and the
    /// secret appears in the key only as part of the hash. The key is the constant prefix, a colon
    /// and 44 Base64 characters.
    /// </summary>
    private static string GetCacheKey(AccessTokenRequest accessTokenRequest)
    {
        var material = string.Join("\n", new object[]
        {
            accessTokenRequest.ClientID,
            accessTokenRequest.ClientSecret,
            string.Join(" ", accessTokenRequest.GetScopes()),
            accessTokenRequest.TokenRequestUri
        });
        using var sha256 = SHA256.Create();
        var hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(material));
        return TokenKey + ":" + Convert.ToBase64String(hash);
    }
}
