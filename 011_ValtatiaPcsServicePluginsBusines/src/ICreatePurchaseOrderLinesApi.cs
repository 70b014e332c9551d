/*
 * Contract for an asynchronous call that creates purchase invoice lines from
 * SyncPurchaseInvoiceResult items, given an SQL connection string and PurchaseInvoiceConfig.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ICreatePurchaseOrderLinesApi
    {
        Task<Result> CreatePurchaseInvoiceLines(List<SyncPurchaseInvoiceResult> lstPurchaseInvoiceRequests,
            string strSqlConnectionString, PurchaseInvoiceConfig taskData);
    }
}
