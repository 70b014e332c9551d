using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral.Api.Client;

public interface IBusinessCentralClient
{
    Task<HttpResponseMessage> GetAsync(Uri uri, string tokenType, string accessToken);

    Task<HttpResponseMessage> PostAsync<T>(Uri uri, string tokenType, string accessToken, T payload) where T : class;

    Task<HttpResponseMessage> PatchAsync<T>(Uri uri, string tokenType, string accessToken, T payload) where T : class;
}
