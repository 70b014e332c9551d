/*
 * Contract for locking orders; it takes both the download and lock configs and the plugin database
 * service, and returns one Result.
 */
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.Garronor.Config;
using FluentResults;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public interface ILockOrderService
{
    Task<Result> LockOrdersAsync(DownloadOrderConfig downloadOrderConfig, LockOrderConfig lockOrderConfig, IPluginDatabaseService pluginDatabaseService);
}
