namespace Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Responses;

/// <summary>
/// The token handed to callers: the value and type for the Authorization header, and its lifetime
/// in seconds.
/// </summary>
public class AccessTokenResponse
{
    public string TokenType { get; set; }

    public int ExpiresIn { get; set; }

    public int ExtExpiresIn { get; set; }

    public string AccessToken { get; set; }
}
