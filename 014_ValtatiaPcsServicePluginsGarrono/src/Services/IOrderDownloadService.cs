/*
 * Contract for downloading and processing orders from a DownloadOrderConfig through the plugin
 * database service, with one Result.
 */
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.Garronor.Config;
using FluentResults;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public interface IOrderDownloadService
{
    Task<Result> DownloadAndProcessOrders(DownloadOrderConfig orderConfig, IPluginDatabaseService pluginDatabaseService);
}
