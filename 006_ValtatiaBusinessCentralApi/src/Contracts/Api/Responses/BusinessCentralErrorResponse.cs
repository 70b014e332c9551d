using Valtatia.BusinessCentral.Api.Contracts.Responses;

namespace Valtatia.BusinessCentral.Api.Contracts.Api.Responses;

/// <summary>
/// The error body of a failed ERP API call, as the plug-ins read it: the API's error wrapper.
/// </summary>
public class BusinessCentralErrorResponse : ErrorResponse
{
}
