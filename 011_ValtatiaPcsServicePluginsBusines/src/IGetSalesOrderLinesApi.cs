/*
 * Contract for an asynchronous fetch of sales order lines for the given DbSmsOrders; unlike
 * GetSalesOrders, it returns a bare Result with no data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Valtatia.SMSOrders;
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface IGetSalesOrderLinesApi
    {
        Task<Result> GetSalesOrderLines(List<DbSmsOrders> lstSalesQuotes, SalesOrdersConfig taskData);
    }
}
