/*
 * Contract for an asynchronous sales order fetch that returns a list of DbSmsOrders inside a
 * Result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Valtatia.SMSOrders;
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface IGetSalesOrdersApi
    {
        Task<Result<List<DbSmsOrders>>> GetSalesOrders(SalesOrdersConfig taskData);
    }
}
