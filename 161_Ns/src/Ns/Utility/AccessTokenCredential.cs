/*
 * Wraps a fixed access token string as an Azure.Core TokenCredential for SDK clients; both methods
 * ignore the requested scopes and return the same token, stamped to expire one hour after each
 * call.
 */
using Azure.Core;

namespace Ns.Utility;

internal class AccessTokenCredential : TokenCredential
{
    private readonly string _token;

    public AccessTokenCredential(string token)
    {
        _token = token;
    }

    public override AccessToken GetToken(TokenRequestContext requestContext, CancellationToken cancellationToken)
    {
        return new AccessToken(_token, DateTimeOffset.UtcNow.AddHours(1));
    }

    public override ValueTask<AccessToken> GetTokenAsync(TokenRequestContext requestContext, CancellationToken cancellationToken)
    {
        return new ValueTask<AccessToken>(new AccessToken(_token, DateTimeOffset.UtcNow.AddHours(1)));
    }
}
