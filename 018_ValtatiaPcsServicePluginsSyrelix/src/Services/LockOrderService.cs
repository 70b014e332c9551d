/*
 * Reads SMS orders inside a date window built from the download and lock configuration. It then
 * hands them, along with the still-open SQL connection, to the Syrelix client for locking.
 */
using Valtatia.PcsServicePlugins.Syrelix.Api;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using FluentResults;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.Syrelix.Services
{
    public class LockOrderService: ILockOrderService
    {
        private readonly ISyrelixClient _syrelixClient;

        public LockOrderService(ISyrelixClient syrelixClient)
        {
            _syrelixClient = syrelixClient;
        }

        public async Task<Result> LockOrdersAsync(DownloadOrderConfig downloadOrderConfig, LockOrderConfig lockOrderConfig, IPluginDatabaseService pluginDatabaseService)
        {
            using (SqlConnection connection = new SqlConnection(pluginDatabaseService.SmsConnectionString))
            {
                await connection.OpenAsync();

                // The window reaches further back than downloads by the lock offset. With a start
                // cutoff of 3 and an offset of 2, start is five days before now, and end is
                // OrderDownloadEndDateCutoff days after now.
                var start = DateTime.Now.AddDays(-(downloadOrderConfig.OrderDownloadStartDateCutoff + lockOrderConfig.OrderStartDateOffsetDays));
                var end = DateTime.Now.AddDays(downloadOrderConfig.OrderDownloadEndDateCutoff);
                var orders = await DbSmsOrders.GetOrdersAsync(connection, start, end);

                // The connection stays open until LockOrders finishes, because the client is given
                // it and the using block closes it only afterwards.
                return await _syrelixClient.LockOrders(lockOrderConfig, orders, connection);
            }
        }
    }
}
