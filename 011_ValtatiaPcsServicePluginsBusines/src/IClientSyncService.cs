/*
 * Declares sync steps over downloaded customers, products, suppliers and orders. The customer,
 * product and supplier syncs are asynchronous, take an IPluginDatabaseService and return a
 * FluentResults Result, and products also yield a SyncProductResult. The sales-order and
 * purchase-invoice syncs map database rows to lists of per-document result objects.
 */
using FluentResults;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;
using Valtatia.SMSOrders;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface IClientSyncService
    {
        Task<Result> SyncCustomers(List<DbSmsCompany> clrCustomersResponse, IPluginDatabaseService pdsDatabase, CustomerConfig ccCustomerConfig);

        Task<Result<SyncProductResult>> SyncProducts(IPluginDatabaseService pdsDatabase,
            List<DbSmsProduct> prDraraToProductResponse, TaskConfigBase taskConfig);

        List<SyncSalesInvoiceResult> SyncSalesOrder(List<DbSmsOrders> lstOrders);

        Task<Result> SyncSuppliers(List<DbPcsSupplier> srSuppliersResponse, IPluginDatabaseService pdsDatabase);

        List<SyncPurchaseInvoiceResult> SyncPurchaseInvoices(List<DbPcsOrder> lstOrders);
    }
}
