/*
 * Declares the same five sync signatures as IClientSyncService. UploadSalesInvoices resolves this
 * interface and uses its SyncSalesOrder step to turn DbSmsOrders into SyncSalesInvoiceResult
 * requests.
 */
using PlantControlSystem.Service.DataContracts;
using System.Collections.Generic;
using System.Threading.Tasks;
using FluentResults;
using Valtatia.SMSOrders;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ISyncService
    {
        Task<Result> SyncCustomers(List<DbSmsCompany> clrCustomersResponse, IPluginDatabaseService pdsDatabase, CustomerConfig ccCustomerConfig);

        Task<Result<SyncProductResult>> SyncProducts(IPluginDatabaseService pdsDatabase,
            List<DbSmsProduct> prDraraToProductResponse, TaskConfigBase taskConfig);

        List<SyncSalesInvoiceResult> SyncSalesOrder(List<DbSmsOrders> lstOrders);

        Task<Result> SyncSuppliers(List<DbPcsSupplier> srSuppliersResponse, IPluginDatabaseService pdsDatabase);

        List<SyncPurchaseInvoiceResult> SyncPurchaseInvoices(List<DbPcsOrder> lstOrders);
    }
}
