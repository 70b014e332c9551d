/*
 * Contract for copying product numbers from a Business Central endpoint into two SQL databases,
 * returning a FluentResults result.
 */
using Valtatia.BusinessCentral.Api.Contracts.Authorisation.Assembly.Requests;
using FluentResults;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral
{
    public interface IProductService
    {
        Task<Result> UpdateBusinessCentralProductNo(string strSmsConnectionString, string strPcsConnection, string strUri, AccessTokenRequest atAccessToken);
    }
}
