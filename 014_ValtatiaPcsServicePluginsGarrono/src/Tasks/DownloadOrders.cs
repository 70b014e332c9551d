/*
 * Downloads and processes orders, optionally locks orders afterwards, and reports both outcomes in
 * one notification. Services come from the static AutofacProvider, which is built on the first run
 * and reused by later runs, including runs of the other tasks that check its IsInitialised flag.
 * Any exception is logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autofac.Extensions.DependencyInjection;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using PlantControlSystem.Service.DataContracts;
using Valtatia.Logging;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Garronor.Services;
using Valtatia.PcsServicePlugins.Garronor.Config;

namespace Valtatia.PcsServicePlugins.Garronor.Tasks
{
    [ScheduledTask2("Garronor - SyreLix Download Orders")]
    public class DownloadOrders: IScheduledTask2
    {
        /// <summary>
        /// Null from the parameterless constructor; when set, it makes each run rebuild the
        /// container with these registrations.
        /// </summary>
        private readonly Action<IServiceCollection> _unitTestServices;
        public DownloadOrders() { }

        public DownloadOrders(Action<IServiceCollection> unitTestServices)
        {
            _unitTestServices = unitTestServices;
        }

        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters,
            IPluginServiceProvider pluginServiceProvider)
        {
            try
            {
                IPluginDatabaseService pluginDatabaseService = pluginServiceProvider.GetService<IPluginDatabaseService>();
                // Test services force a rebuild even when a previous run already initialised the
                // shared container.
                if (!AutofacProvider.IsInitialised || _unitTestServices != null)
                {
                    AutofacProvider.Initialise(dicParameters, pluginDatabaseService, _unitTestServices);
                }

                var notificationService = AutofacProvider.ResolveRequiredDependency<INotificationService>();

                var orderDownloadService = AutofacProvider.ResolveRequiredDependency<IOrderDownloadService>();
                var lockOrderService = AutofacProvider.ResolveRequiredDependency<ILockOrderService>();

                var downloadOrderConfig = new DownloadOrderConfig(dicParameters, pluginDatabaseService);

                var downloadResult = await orderDownloadService.DownloadAndProcessOrders(downloadOrderConfig, pluginDatabaseService);

                // An empty success keeps the merge valid when locking is off. Locking runs whether
                // or not the download succeeded, and it also reads the download config.
                var lockResult = Result.Ok();
                if (downloadOrderConfig.EnableOrderLocking)
                {
                    var lockOrderConfig = new LockOrderConfig(dicParameters, pluginDatabaseService);
                    lockResult = await lockOrderService.LockOrdersAsync(downloadOrderConfig, lockOrderConfig, pluginDatabaseService);
                }

                // Merge pools the errors and successes of both steps so that one email covers
                // them.
                var resultMerge = new List<Result> { downloadResult
                                                    ,lockResult
                                                    }.Merge();

                await notificationService.LogAndSendEmail(resultMerge.Errors, resultMerge.Successes, "Order Download Results", pluginServiceProvider,
                    false);
            }
            catch (Exception ex)
            {
                Log.LogError("Exception Caught in DownloadAndProcessOrders.RunTaskAsync", ex);
            }
        }
    }
}
