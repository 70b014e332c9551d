/*
 * Runs the scheduled SyreLix customer sync. It initialises the shared Autofac container if needed,
 * resolves the notification and customer sync services, and runs the sync with a CustomerConfig
 * built from this run's parameters and the database service from the host provider. The outcome's
 * errors and successes are logged and emailed under a customer-sync subject. The attributes
 * declare the parameters the scheduler shows, but the code never reads any of them itself; it
 * passes the whole dictionary to the container and the config. An exception in any step is logged
 * and not rethrown.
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
    /// This syncs the customers in SMS with SyreLix
    /// </summary>
    [ScheduledTask2("SyreLix Import Customers", "Task parameters:\r\n" +
        "  CurrentClient (string, Required): The name of the client using the SyreLix integration. This is very important." +
        "  Scheme (string, required): The HTTP scheme used by the Business Central Instance either http or https." +
        "  BaseUri (string, required): The URI for SyreLix." +
        "  Path (string, required): " +
        "  APIKey (string, Required): The APIKey used to access the SyreLix API.\r\n" +
        "  SupplierId (string, required): The SyreLix supplierId." +
        "  TimeoutSeconds (string, optional): The length of time the HTTP client should wait for a response from SyreLix. Defaults to 100 seconds." +
        "  MaxRetryAttempts (int, optional): The maximum number of retry attempts for failed HTTP requests. Defaults to 3." +
        "  ResendDelaySeconds (int, optional): The delay in seconds before retrying a failed HTTP request. Defaults to 2 seconds." +
        "  CustomersEndpoint (string, required): The API endpoint for downloading customers." +
        "  CustomerQueryString (string, optional): The query string." +
        "  DefaultCustomerTruckRun (int, required): The id of the Vehicle to use if the company truck run cannot be mapped." +
        "  EnablePayloadLogging (Boolean, Optional): If this parameter is set to true then HTTP requests/responses will be logged defaults to false.", false)]
    [ScheduledTask2Param("Task Parameters", "CurrentClient", typeof(string), true, "The name of the client using the SyreLix integration. This is very important.")]
    [ScheduledTask2Param("Task Parameters", "Scheme", typeof(string), true, "The HTTP scheme used by the Business Central Instance either http or https.")]
    [ScheduledTask2Param("Task Parameters", "BaseUri", typeof(string), true, " The URI for SyreLix.")]
    [ScheduledTask2Param("Task Parameters", "Path", typeof(string), true, "")]
    [ScheduledTask2Param("Task Parameters", "APIKey", typeof(string), true, "The APIKey used to access the SyreLix API.")]
    [ScheduledTask2Param("Task Parameters", "SupplierId", typeof(string), true, "The SyreLix supplierId.")]
    [ScheduledTask2Param("Task Parameters", "TimeoutSeconds", typeof(int), false, "The length of time the HTTP client should wait for a response from SyreLix. Defaults to 100 seconds.")]
    [ScheduledTask2Param("Task Parameters", "MaxRetryAttempts", typeof(int), false, "The maximum number of retry attempts for failed HTTP requests. Defaults to 3.")]
    [ScheduledTask2Param("Task Parameters", "ResendDelaySeconds", typeof(int), false, "The delay in seconds before retrying a failed HTTP request. Defaults to 2 seconds.")]
    [ScheduledTask2Param("Task Parameters", "CustomersEndpoint", typeof(string), false, "The API endpoint for downloading customers.")]
    [ScheduledTask2Param("Task Parameters", "CustomerQueryString", typeof(string), false, "The query string.")]
    [ScheduledTask2Param("Task Parameters", "DefaultCustomerTruckRun", typeof(int), true, "The id of the Vehicle to use if the company truck run cannot be mapped.")]
    [ScheduledTask2Param("Task Parameters", "EnablePayloadLogging", typeof(bool), false, "If this parameter is set to true then HTTP requests/responses will be logged defaults to false.")]
    public class SyncCustomers : IScheduledTask2
    {
        // When set, this callback forces container initialisation on every run and is handed to
        // Initialise as extra registrations. When null, initialisation happens only once across
        // SyreLix tasks.
        private readonly Action<IServiceCollection>? _unitTestServices;
        // Leaves the callback null, so the container is built only when no task has initialised it
        // yet.
        public SyncCustomers() { }
        // spAction plays the same role as the test services in the other SyreLix tasks.
        public SyncCustomers(Action<IServiceCollection> spAction)
        {
            // Stored and read on each run, so the same registrations are reapplied each time this
            // instance runs.
            _unitTestServices = spAction;
        }
        /// <summary>
        /// Entry point for the scheduled PCS task
        /// </summary>
        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pspServiceProvider)
        {
            // Wraps every step, so a failure in initialisation, resolution or the sync ends the
            // run without an email.
            try
            {
                Log.LogInfo("Executing Sync Customers Task");

                // Comes from the host provider, not from the Autofac container. It is used for
                // container initialisation and passed to the sync.
                var pluginDatabaseService = pspServiceProvider.GetService<IPluginDatabaseService>();
                // The container instance is shared by all SyreLix tasks. After the first
                // initialisation, this run's parameters reach only CustomerConfig, not the
                // container.
                if (!AutofacProviderService.Instance.IsInitialised || _unitTestServices != null)
                {
                    // The callback goes through even when it is null, which is the scheduler case
                    // on a first run.
                    await AutofacProviderService.Instance.Initialise(dicParameters, pluginDatabaseService, _unitTestServices);
                }

                // Resolved before the sync runs, so a failure to resolve it stops the task before
                // any customers are touched.
                var notificationService = AutofacProviderService.Instance.ResolveRequiredDependency<PcsService.Common.INotificationService>();

                // Resolved from the same shared container as the notification service.
                var syncProducts = AutofacProviderService.Instance.ResolveRequiredDependency<ICustomerSyncService>();
                // The config is created inline and used only for this call, together with the
                // host's database service.
                var result = await syncProducts.SyncCustomers(new CustomerConfig(dicParameters), pluginDatabaseService);

                // The sync's errors and successes are reported in one call, with the host provider
                // passed on rather than the container.
                await notificationService.LogAndSendEmail(result.Errors, result.Successes, "Customer Sync Results", pspServiceProvider);
                Log.LogInfo("Sync Customers Task Complete");
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so the scheduler sees a normal return and no results email
                // is sent for this run.
                Log.LogError($"Exception Caught in SyncCustomers.RunTaskAsync", ex);
            }
        }
    }
}
