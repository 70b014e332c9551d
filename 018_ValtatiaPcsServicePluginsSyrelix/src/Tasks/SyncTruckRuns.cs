using Valtatia.Logging;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Services;
using Microsoft.Extensions.DependencyInjection;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Tasks
{
    /// <summary>
    /// This syncs the truck runs (SMS vehicles) with SyreLix
    /// </summary>
    [ScheduledTask2("SyreLix Sync Truck Runs", "Task parameters:\r\n" +
        "  CurrentClient (string, Required): The name of the client using the SyreLix integration." +
        "  Scheme (string, required): The HTTP scheme of SyreLix, http or https." +
        "  BaseUri (string, required): The host of SyreLix." +
        "  Path (string, required): The path of the API." +
        "  APIKey (string, Required): The APIKey used to access the SyreLix API.\r\n" +
        "  SupplierId (string, required): The SyreLix supplierId." +
        "  TimeoutSeconds (int, optional): Defaults to 100 seconds." +
        "  MaxRetryAttempts (int, optional): Defaults to 3." +
        "  ResendDelaySeconds (int, optional): Defaults to 2 seconds." +
        "  TruckRunEndpoint (string, required): The API endpoint for downloading truck runs." +
        "  TruckRunQueryString (string, optional): The query string." +
        "  EnablePayloadLogging (bool, optional): Log HTTP requests/responses; defaults to false.", false)]
    [ScheduledTask2Param("Task Parameters", "CurrentClient", typeof(string), true, "The name of the client using the SyreLix integration.")]
    [ScheduledTask2Param("Task Parameters", "Scheme", typeof(string), true, "The HTTP scheme of SyreLix, http or https.")]
    [ScheduledTask2Param("Task Parameters", "BaseUri", typeof(string), true, "The host of SyreLix.")]
    [ScheduledTask2Param("Task Parameters", "Path", typeof(string), true, "The path of the API.")]
    [ScheduledTask2Param("Task Parameters", "APIKey", typeof(string), true, "The APIKey used to access the SyreLix API.")]
    [ScheduledTask2Param("Task Parameters", "SupplierId", typeof(string), true, "The SyreLix supplierId.")]
    [ScheduledTask2Param("Task Parameters", "TimeoutSeconds", typeof(int), false, "Defaults to 100 seconds.")]
    [ScheduledTask2Param("Task Parameters", "MaxRetryAttempts", typeof(int), false, "Defaults to 3.")]
    [ScheduledTask2Param("Task Parameters", "ResendDelaySeconds", typeof(int), false, "Defaults to 2 seconds.")]
    [ScheduledTask2Param("Task Parameters", "TruckRunEndpoint", typeof(string), true, "The API endpoint for downloading truck runs.")]
    [ScheduledTask2Param("Task Parameters", "TruckRunQueryString", typeof(string), false, "The query string.")]
    [ScheduledTask2Param("Task Parameters", "EnablePayloadLogging", typeof(bool), false, "Log HTTP requests/responses; defaults to false.")]
    public class SyncTruckRuns : IScheduledTask2
    {
        private readonly Action<IServiceCollection>? _unitTestServices;
        public SyncTruckRuns() { }
        public SyncTruckRuns(Action<IServiceCollection> unitTestServices)
        {
            _unitTestServices = unitTestServices;
        }

        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pluginServiceProvider)
        {
            try
            {
                Log.LogInfo("Executing Sync Truck Runs Task");
                var pluginDatabaseService = pluginServiceProvider.GetService<IPluginDatabaseService>();
                if (!AutofacProviderService.Instance.IsInitialised || _unitTestServices != null)
                {
                    await AutofacProviderService.Instance.Initialise(dicParameters, pluginDatabaseService, _unitTestServices);
                }

                var notificationService = AutofacProviderService.Instance.ResolveRequiredDependency<PcsService.Common.INotificationService>();
                var truckRunService = AutofacProviderService.Instance.ResolveRequiredDependency<ITruckRunService>();
                var result = await truckRunService.SyncTruckRuns(new TruckRunConfig(dicParameters), pluginDatabaseService);

                await notificationService.LogAndSendEmail(result.Errors, result.Successes, "Truck Run Sync Results", pluginServiceProvider);
                Log.LogInfo("Sync Truck Runs Task Complete");
            }
            catch (Exception ex)
            {
                Log.LogError($"Exception Caught in SyncTruckRuns.RunTaskAsync", ex);
            }
        }
    }
}
