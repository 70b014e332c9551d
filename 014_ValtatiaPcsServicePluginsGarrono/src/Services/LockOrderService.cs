using System.Data.SqlClient;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using Valtatia.PcsServicePlugins.Garronor.Api;
using Valtatia.PcsServicePlugins.Garronor.Config;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;

namespace Valtatia.PcsServicePlugins.Garronor.Services;

/// <summary>
/// Locks on SyreLix the orders downloaded from it, from the start of the download window (moved
/// back by OrderStartDateOffsetDays) to its end.
/// </summary>
public class LockOrderService : ILockOrderService
{
    private readonly SyrelixClient _syrelixClient;

    public LockOrderService(SyrelixClient syrelixClient)
    {
        _syrelixClient = syrelixClient;
    }

    public async Task<Result> LockOrdersAsync(DownloadOrderConfig downloadOrderConfig, LockOrderConfig lockOrderConfig, IPluginDatabaseService pluginDatabaseService)
    {
        using var connection = new SqlConnection(pluginDatabaseService.SmsConnectionString);
        await connection.OpenAsync();
        var orders = await DbSmsOrders.GetOrdersAsync(connection,
            DateTime.Now.AddDays(-(downloadOrderConfig.OrderDownloadStartDateCutoff + lockOrderConfig.OrderStartDateOffsetDays)),
            DateTime.Now.AddDays(downloadOrderConfig.OrderDownloadEndDateCutoff));
        return await _syrelixClient.LockOrders(lockOrderConfig, orders, connection) ?? Result.Ok();
    }
}
