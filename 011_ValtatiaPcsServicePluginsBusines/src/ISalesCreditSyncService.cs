/*
 * Contract that synchronously maps DbSmsCredits rows to one list of SyncSalesCreditResult objects.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ISalesCreditSyncService
    {
        List<SyncSalesCreditResult> SyncSalesCredits(List<DbSmsCredits> lstOrders);
    }
}
