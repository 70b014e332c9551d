/*
 * Contract for syncing products from a ProductConfig through the plugin database service, with one
 * Result.
 */
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.Garronor.Config;
using FluentResults;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public interface IProductSyncService
{
    Task<Result> SyncProducts(ProductConfig productConfig, IPluginDatabaseService pluginDatabaseService);
}
