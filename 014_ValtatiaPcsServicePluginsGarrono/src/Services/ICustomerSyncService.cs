/*
 * Contract for syncing customers from a CustomerConfig through the plugin database service, with
 * the outcome as one Result.
 */
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.Garronor.Config;
using FluentResults;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public interface ICustomerSyncService
{
    Task<Result> SyncCustomers(CustomerConfig customerConfig, IPluginDatabaseService pluginDatabaseService);
}
