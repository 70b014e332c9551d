/*
 * Contract for uploading orders from an UploadOrderConfig through the plugin database service,
 * reporting one Result.
 */
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.Garronor.Config;
using FluentResults;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public interface IOrderUploadService
{
    Task<Result> UploadOrders(UploadOrderConfig orderConfig, IPluginDatabaseService pluginDatabaseService);
}
