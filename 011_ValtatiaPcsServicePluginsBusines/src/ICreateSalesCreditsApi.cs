/*
 * Contract for an asynchronous call that creates sales credit headers from SyncSalesCreditResult
 * items, with a connection string and SalesCreditsConfig.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ICreateSalesCreditsApi
    {
        Task<Result> CreateSalesCredits(List<SyncSalesCreditResult> lstPurchaseInvoiceRequest,
            string strSqlConnectionString, SalesCreditsConfig taskData);
    }
}
