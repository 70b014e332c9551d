/*
 * Adapts an already acquired access token and its expiry into an Azure.Core TokenCredential; both
 * methods ignore the request context and return the stored token, so nothing is refreshed.
 */
using Azure.Core;

namespace Ns.Utility;

public class MsalTokenCredential : TokenCredential
{
    private readonly string _accessToken;
    private readonly DateTimeOffset _expiresOn;

    /// <summary>
    /// The caller supplies the expiry, such as an MSAL result's ExpiresOn.
    /// </summary>
    public MsalTokenCredential(string accessToken, DateTimeOffset expiresOn)
    {
        _accessToken = accessToken;
        _expiresOn = expiresOn;
    }

    public override AccessToken GetToken(TokenRequestContext requestContext, CancellationToken cancellationToken)
    {
        return new AccessToken(_accessToken, _expiresOn);
    }

    public override ValueTask<AccessToken> GetTokenAsync(TokenRequestContext requestContext, CancellationToken cancellationToken)
    {
        return new ValueTask<AccessToken>(new AccessToken(_accessToken, _expiresOn));
    }
}
