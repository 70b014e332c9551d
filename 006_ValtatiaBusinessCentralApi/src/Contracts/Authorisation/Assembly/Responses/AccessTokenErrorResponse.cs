using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Responses;

/// <summary>
/// Client Error response assigned to the a custom FluentResults result error field is a type of Result
/// </summary>
public class AccessTokenErrorResponse
{
    public string Error { get; set; }

    public string? ErrorDescription { get; set; }

    public List<int>? ErrorCodes { get; set; }

    public string? Timestamp { get; set; }

    public string? TraceID { get; set; }

    public string? CorrelationID { get; set; }

    public string? ErrorUri { get; set; }
}
