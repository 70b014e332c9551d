/*
 * Contract for an asynchronous product fetch that returns a list of DbSmsProduct wrapped in a
 * Result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Valtatia.SMSOrders;
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface IGetProductsApi
    {
        Task<Result<List<DbSmsProduct>>> GetProducts(SyncProductsConfig taskData);
    }
}
