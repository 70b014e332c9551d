/*
 * Contract for an asynchronous customer fetch that returns a list of DbSmsCompany wrapped in a
 * Result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Valtatia.SMSOrders;
using FluentResults;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public interface ICustomersApi
    {
        Task<Result<List<DbSmsCompany>>> GetCustomersList(CustomerConfig taskData);
    }
}
