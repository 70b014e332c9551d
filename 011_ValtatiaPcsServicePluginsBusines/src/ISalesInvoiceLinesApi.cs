/*
 * Contract for creating sales invoice lines; UploadSalesInvoices calls it last, after requests
 * whose LineResult failed have been removed from the list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ISalesInvoiceLinesApi
    {
        Task<Result> CreateSalesInvoiceLines(List<SyncSalesInvoiceResult> lstSalesInvoiceRequests,
            string strSqlConnectionString, SalesInvoicesConfig taskData);
    }
}
