/*
 * Contract for an asynchronous call that creates sales credit lines from SyncSalesCreditResult
 * items, given an SQL connection string and SalesCreditsConfig.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ICreateSalesCreditLinesApi
    {
        Task<Result> CreateSalesCreditLines(List<SyncSalesCreditResult> lstSalesCreditRequests,
            string strSqlConnectionString, SalesCreditsConfig taskData);
    }
}
