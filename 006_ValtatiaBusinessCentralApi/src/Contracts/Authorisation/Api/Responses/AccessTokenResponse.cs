using System.Text.Json.Serialization;

namespace Valtatia.BusinessCentral.Api.Contracts.Authorisation.Api.Responses;

/// <summary>
/// The token endpoint's JSON answer.
/// </summary>
public class AccessTokenResponse
{
    [JsonPropertyName("token_type")]
    public string TokenType { get; set; }

    [JsonPropertyName("expires_in")]
    public int ExpiresIn { get; set; }

    [JsonPropertyName("ext_expires_in")]
    public int ExtExpiresIn { get; set; }

    [JsonPropertyName("access_token")]
    public string AccessToken { get; set; }
}
