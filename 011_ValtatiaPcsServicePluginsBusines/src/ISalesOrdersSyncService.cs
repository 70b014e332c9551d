/*
 * Contract for two asynchronous sales-order steps. CreateOrders works through an
 * IPluginDatabaseService, while CheckIfOrderPreviouslyImported takes a SqlConnection object
 * instead, and both return a Result.
 */
using System.Collections.Generic;
using PlantControlSystem.Service.DataContracts;
using FluentResults;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.SMSOrders;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ISalesOrdersSyncService
    {
        Task<Result> CreateOrders(List<DbSmsOrders> lstSalesOrders, IPluginDatabaseService pdsDatabase, SalesOrdersConfig taskData);

        Task<Result> CheckIfOrderPreviouslyImported(List<DbSmsOrders> lstSalesOrders, SqlConnection scSmsConnection, SalesOrdersConfig taskData);
    }
}
