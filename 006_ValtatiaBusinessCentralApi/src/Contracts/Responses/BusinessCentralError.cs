/*
 * Maps the JSON "code" and "message" fields of an error body to properties.
 */
using System.Text.Json.Serialization;

namespace Valtatia.BusinessCentral.Api.Contracts.Responses;

public class BusinessCentralError
{
    [JsonPropertyName("code")]
    public string Code { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; }
}
