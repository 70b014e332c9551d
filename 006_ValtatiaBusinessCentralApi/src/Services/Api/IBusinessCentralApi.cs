using System;
using System.Net.Http;
using System.Threading.Tasks;
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;

namespace Valtatia.BusinessCentral.Api.Services.Api;

public interface IBusinessCentralApi
{
    Task<HttpResponseMessage> GetAsync(Uri uri, AccessTokenRequest accessTokenRequest);

    Task<HttpResponseMessage> PostAsync<T>(Uri uri, AccessTokenRequest accessTokenRequest, T postRequest) where T : class;

    Task<HttpResponseMessage> PatchAsync<T>(Uri uri, AccessTokenRequest accessTokenRequest, T patchRequest) where T : class;
}
