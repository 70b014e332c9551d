/*
 * Declares the asynchronous operations the integration performs against Business Central: reading
 * customers, items and suppliers, and creating or patching remote records. Each method returns a
 * FluentResults Result, so callers inspect success and errors on the returned value.
 */
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    using FluentResults;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IBusinessCentralApiService
    {
        Task<Result<CustomersResponse>> GetCustomersList();
        /// <summary>
        /// The invoice and invoice-line creators also take a SQL connection string alongside the
        /// records to send.
        /// </summary>
        Task<Result> CreateSalesInvoices(List<SyncSalesInvoiceResult> lstPurchaseInvoiceRequest, string strSqlConnectionString);
        Task<Result<ProductsResponse>> GetProducts();
        Task<Result> PatchRemoteProducts(SyncProductResult sprSyncProductResult);
        Task<Result> CreateRemoteProducts(SyncProductResult sprSyncProductResult);
        Task<Result> CreateSalesInvoiceLines(List<SyncSalesInvoiceResult> lstSalesInvoiceRequests, string strSqlConnectionString);
        Task<Result<SuppliersResponse>> GetSuppliers();
        Task<Result> CreatePurchaseInvoices(List<SyncPurchaseInvoiceResult> lstPurchaseInvoiceRequest, string strSqlConnectionString);
        Task<Result> CreatePurchaseInvoiceLines(List<SyncPurchaseInvoiceResult> lstPurchaseInvoiceRequests, string strSqlConnectionString);
    }
}
