/*
 * Contract for importing a list of OrderResponse items, given the plugin database service and a
 * DownloadOrderConfig, with one Result for the whole batch.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Valtatia.PcsServicePlugins.Garronor.Config;
using Valtatia.PcsServicePlugins.Garronor.Contracts.Response;
using FluentResults;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

public interface IOrderImportService
{
    Task<Result> ImportOrders(List<OrderResponse> smsOrders, IPluginDatabaseService pluginDatabaseService, DownloadOrderConfig orderConfig);
}
