using System.Threading.Tasks;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Responses;

namespace Valtatia.BusinessCentral.Api.Services.Authorisation;

public interface IAuthorisationService
{
    Task<AccessTokenResponse> RequestAuthorisationTokenAsync(AccessTokenRequest accessTokenRequest);

    AccessTokenResponse RequestAuthorisationToken(AccessTokenRequest accessTokenRequest);
}
