/*
 * Adapts an ISyncService to the IClientSyncService contract: each member passes its arguments, in
 * the same order, to the matching ISyncService method and returns that result, adding no checks,
 * logging or state of its own.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;

public class DraraToSyncService : IClientSyncService
{
    /// <summary>
    /// This is the only state, and every call goes through it; a null given to the constructor is
    /// stored unchecked and fails only on the first forwarded call.
    /// </summary>
    private readonly ISyncService _ssSyncService;

    public DraraToSyncService(ISyncService ssSyncService)
    {
        _ssSyncService = ssSyncService;
    }

    public async Task<FluentResults.Result> SyncCustomers(List<DbSmsCompany> clrCustomersResponse,
        PlantControlSystem.Service.DataContracts.IPluginDatabaseService pdsDatabase,
        CustomerConfig ccCustomerConfig)
    {
        // Any failure the inner service reports inside the Result comes back unchanged, and
        // exceptions from it reach the caller.
        return await _ssSyncService.SyncCustomers(clrCustomersResponse, pdsDatabase, ccCustomerConfig);
    }

    public async Task<FluentResults.Result<SyncProductResult>> SyncProducts(
        PlantControlSystem.Service.DataContracts.IPluginDatabaseService pdsDatabase, List<DbSmsProduct> prProductResponse, TaskConfigBase taskConfig)
    {
        return await _ssSyncService.SyncProducts(pdsDatabase, prProductResponse, taskConfig);
    }


    /// <summary>
    /// Explicit interface implementation, so this method is reachable only through an
    /// IClientSyncService reference, not on a DraraToSyncService variable.
    /// </summary>
    List<SyncSalesInvoiceResult> IClientSyncService.SyncSalesOrder(List<DbSmsOrders> lstOrders)
    {
        return _ssSyncService.SyncSalesOrder(lstOrders);
    }


    /// <summary>
    /// Like SyncSalesOrder, this is synchronous and explicit, so the inner list is returned
    /// directly.
    /// </summary>
    List<SyncPurchaseInvoiceResult> IClientSyncService.SyncPurchaseInvoices(List<DbPcsOrder> lstOrders)
    {
        return _ssSyncService.SyncPurchaseInvoices(lstOrders);
    }

    public async Task<FluentResults.Result> SyncSuppliers(List<DbPcsSupplier> srSuppliersResponse,
        PlantControlSystem.Service.DataContracts.IPluginDatabaseService pdsDatabase)
    {
        // Unlike SyncCustomers, no config object is passed along.
        return await _ssSyncService.SyncSuppliers(srSuppliersResponse, pdsDatabase);
    }
}
