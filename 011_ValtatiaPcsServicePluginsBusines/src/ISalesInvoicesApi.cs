/*
 * Contract for creating sales invoice headers; UploadSalesInvoices calls it first, with the full
 * list returned by SyncSalesOrder.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ISalesInvoicesApi
    {
        Task<Result> CreateSalesInvoices(List<SyncSalesInvoiceResult> lstPurchaseInvoiceRequest,
            string strSqlConnectionString, SalesInvoicesConfig taskData);
    }
}
