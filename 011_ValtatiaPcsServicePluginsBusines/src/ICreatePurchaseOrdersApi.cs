/*
 * Contract for an asynchronous call that creates purchase invoice headers from
 * SyncPurchaseInvoiceResult items, given an SQL connection string and PurchaseInvoiceConfig.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ICreatePurchaseOrdersApi
    {
        Task<Result> CreatePurchaseInvoices(List<SyncPurchaseInvoiceResult> lstPurchaseInvoiceRequest,
            string strSqlConnectionString, PurchaseInvoiceConfig taskData);
    }
}
