/*
 * Wraps a BusinessCentralError under a response's JSON "error" field.
 */
using System.Text.Json.Serialization;

namespace Valtatia.BusinessCentral.Api.Contracts.Responses;

public class ErrorResponse
{
    [JsonPropertyName("error")]
    public BusinessCentralError Error { get; set; }
}
