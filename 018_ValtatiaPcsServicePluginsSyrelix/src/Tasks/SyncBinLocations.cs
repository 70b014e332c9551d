/*
 * Runs the scheduled SyreLix bin location sync. It makes sure the shared Autofac container is
 * initialised, resolves the bin location and notification services from it, and hands the sync a
 * BinLocationConfig built from this run's parameters. The sync's errors and successes are passed
 * to the notification service for logging and email. The attributes declare the parameters the
 * scheduler shows; the code reads none of them directly and passes the whole dictionary on. Any
 * exception is caught and logged, so it is not rethrown and no results email goes out for that
 * run.
 */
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
    /// This syncs the Bin Locations in Valtatia with SyreLix
    /// </summary>
    [ScheduledTask2("SyreLix Sync Bin Locations", "Task parameters:\r\n" +
        "  CurrentClient (string, Required): The name of the client using the SyreLix integration. This is very important." +
        "  Scheme (string, required): The HTTP scheme used by the Business Central Instance either http or https." +
        "  BaseUri (string, required): The URI for SyreLix." +
        "  Path (string, required): " +
        "  APIKey (string, Required): The APIKey used to access the SyreLix API.\r\n" +
        "  SupplierId (string, required): The SyreLix supplierId." +
        "  TimeoutSeconds (int, optional): The length of time the HTTP client should wait for a response from SyreLix. Defaults to 100 seconds." +
        "  MaxRetryAttempts (int, optional): The maximum number of retry attempts for failed HTTP requests. Defaults to 3." +
        "  ResendDelaySeconds (int, optional): The delay in seconds before retrying a failed HTTP request. Defaults to 2 seconds." +
        "  BinLocationEndpoint (string, required): The API endpoint for downloading bin locations." +
        "  BinLocationQueryString (string, optional): The query string." +
        "  EnablePayloadLogging (bool, optional): If this parameter is set to true then HTTP requests/responses will be logged defaults to false.", false)]
    [ScheduledTask2Param("Task Parameters", "CurrentClient", typeof(string), true, "The name of the client using the SyreLix integration. This is very important.")]
    [ScheduledTask2Param("Task Parameters", "Scheme", typeof(string), true, "The HTTP scheme used by the Business Central Instance either http or https.")]
    [ScheduledTask2Param("Task Parameters", "BaseUri", typeof(string), true, " The URI for SyreLix.")]
    [ScheduledTask2Param("Task Parameters", "Path", typeof(string), true, "")]
    [ScheduledTask2Param("Task Parameters", "APIKey", typeof(string), true, "The APIKey used to access the SyreLix API.")]
    [ScheduledTask2Param("Task Parameters", "SupplierId", typeof(string), true, "The SyreLix supplierId.")]
    [ScheduledTask2Param("Task Parameters", "TimeoutSeconds", typeof(int), false, "The length of time the HTTP client should wait for a response from SyreLix. Defaults to 100 seconds.")]
    [ScheduledTask2Param("Task Parameters", "MaxRetryAttempts", typeof(int), false, "The maximum number of retry attempts for failed HTTP requests. Defaults to 3.")]
    [ScheduledTask2Param("Task Parameters", "ResendDelaySeconds", typeof(int), false, "The delay in seconds before retrying a failed HTTP request. Defaults to 2 seconds.")]
    [ScheduledTask2Param("Task Parameters", "BinLocationEndpoint", typeof(string), true, "The API endpoint for downloading bin locations.")]
    [ScheduledTask2Param("Task Parameters", "BinLocationQueryString", typeof(string), false, "The query string.")]
    [ScheduledTask2Param("Task Parameters", "EnablePayloadLogging", typeof(bool), false, " If this parameter is set to true then HTTP requests/responses will be logged defaults to false.")]
    public class SyncBinLocations : IScheduledTask2
    {
        // Test registration callback. When it is not null, the shared container is re-initialised
        // on every run of this instance.
        private readonly Action<IServiceCollection>? _unitTestServices;
        // With no callback, the container is initialised only if no SyreLix task has already done
        // so.
        public SyncBinLocations() { }
        public SyncBinLocations(Action<IServiceCollection> unitTestServices)
        {
            _unitTestServices = unitTestServices;
        }
        /// <summary>
        /// Entry point for the scheduled PCS task
        /// </summary>
        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pluginServiceProvider)
        {
            // One try covers every step, so an exception skips the sync's notification as well.
            try
            {
                Log.LogInfo("Executing Sync Bin Locations Task");

                // Taken from the host provider and passed both to container initialisation and to
                // the sync call.
                var pluginDatabaseService = pluginServiceProvider.GetService<IPluginDatabaseService>();

                // The container is shared with the other SyreLix tasks. If another task
                // initialised it first, that task's parameters configured the container and this
                // call is skipped.
                if (!AutofacProviderService.Instance.IsInitialised || _unitTestServices != null)
                {
                    await AutofacProviderService.Instance.Initialise(dicParameters, pluginDatabaseService, _unitTestServices);
                }

                // Both services come from the shared container, so they were registered from
                // whichever run's parameters first initialised it.
                var notificationService = AutofacProviderService.Instance.ResolveRequiredDependency<PcsService.Common.INotificationService>();
                var binLocationService = AutofacProviderService.Instance.ResolveRequiredDependency<IBinLocationService>();
                // Unlike the delivery config in the order task, this config is built from the
                // parameters alone, without the database service.
                var config = new BinLocationConfig(dicParameters);

                // A single call returns a FluentResults result whose errors and successes feed the
                // notification below.
                var result = await binLocationService.SyncBinLocations(config, pluginDatabaseService);

                // The sync's errors and successes are logged and emailed in one call, with the
                // host provider passed along.
                await notificationService.LogAndSendEmail(result.Errors, result.Successes, "Order Download Results", pluginServiceProvider);
                Log.LogInfo("Sync Bin Locations Task Complete");
            }
            catch (Exception ex)
            {
                // An exception from any step above ends the run here. It is logged, not rethrown,
                // and no results email is sent.
                Log.LogError($"Exception Caught in SyncBinLocations.RunTaskAsync", ex);
            }
        }
    }
}
