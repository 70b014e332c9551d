/*
 * Builds a Basic authorization value without any network call. ClientID and ClientSecret are
 * joined with a colon, then UTF-8 and Base64 encoded, so "user:pass" gives "dXNlcjpwYXNz", with
 * TokenType "Basic". It never returns a failed result, and the other response fields keep their
 * default values.
 */
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Api.Responses;
using FluentResults;
using System;
using System.Text;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral.Api.Services.Authorisation;

/// <inheritdoc />
public class BasicAuthService : ITokenService
{
    /// <summary>
    /// Generates base64 Authorization token from ClientId and ClientSecret username:password
    /// </summary>
    public async Task<Result<AccessTokenResponse>> GetTokenAsync(AccessTokenRequest accessTokenRequest)
    {
        // Completes synchronously; the await only meets the async signature.
        await Task.CompletedTask;
        //see https://learn.microsoft.com/en-us/dynamics-nav/basic-authentication-using-web-services
        var usernamePassword = $"{accessTokenRequest.ClientID}:{accessTokenRequest.ClientSecret}";
        var bytes = Encoding.UTF8.GetBytes(usernamePassword);
        var base64Password = Convert.ToBase64String(bytes);
        var accessToken = new AccessTokenResponse
        {
            AccessToken = base64Password,
            TokenType = "Basic"
        };
        return Result.Ok(accessToken);
    }
}
