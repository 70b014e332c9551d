using System.Threading.Tasks;
using FluentResults;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Api.Responses;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;

namespace Valtatia.BusinessCentral.Api.Services.Authorisation;

/// <summary>
/// Gets a token of one TokenRequestType; registered keyed by that type.
/// </summary>
public interface ITokenService
{
    Task<Result<AccessTokenResponse>> GetTokenAsync(AccessTokenRequest accessTokenRequest);
}
