/*
 * Runs the scheduled SyreLix product sync. It initialises the shared Autofac container when it is
 * not yet set up or when test registrations are supplied, resolves the product sync and
 * notification services, and runs the sync with a ProductConfig built from this run's parameters.
 * The resulting errors and successes go to the notification service, which logs them and emails
 * them under a product-sync subject. The attributes describe the parameters the scheduler shows,
 * including template products and default area and location. This code reads none of them itself
 * and passes the whole dictionary on. Exceptions are caught and logged, not rethrown.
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
    /// This syncs the products in SMS with SyreLix
    /// </summary>
    [ScheduledTask2("SyreLix Sync Products", "Task parameters:\r\n" +
        "  CurrentClient (string, Required): The name of the client using the SyreLix integration. This is very important." +
        "  Scheme (string, required): The HTTP scheme used by the Business Central Instance either http or https." +
        "  BaseUri (string, required): The URI for SyreLix." +
        "  Path (string, required): " +
        "  APIKey (string, Required): The APIKey used to access the SyreLix API.\r\n" +
        "  SupplierId (string, required): The SyreLix supplierId." +
        "  TimeoutSeconds (int, optional): The length of time the HTTP client should wait for a response from SyreLix. Defaults to 100 seconds." +
        "  MaxRetryAttempts (string, optional): The maximum number of retry attempts for failed HTTP requests. Defaults to 3." +
        "  ResendDelaySeconds (int, optional): The delay in seconds before retrying a failed HTTP request. Defaults to 2 seconds." +
        "  ProductsEndpoint (string, required): The API endpoint for downloading products." +
        "  ProductsQueryString (string, optional): The query string." +
        "  SmsTemplateProduct (string, required): The SMS product to use as a template when creating products imported from SyreLix." +
        "  PcsTemplateProduct (string, required): The PCS product to use as a template when creating products imported from SyreLix." +
        "  DefaultProductArea (int, required): The SMS id of the product area to use if the products area cannot be mapped." +
        "  DefaultProductLocation (int, required): The PCS id of the product location to use if the products location cannot be mapped." +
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
    [ScheduledTask2Param("Task Parameters", "ProductsEndpoint", typeof(string), false, "The API endpoint for downloading customers.")]
    [ScheduledTask2Param("Task Parameters", "ProductsQueryString", typeof(string), false, "The query string.")]
    [ScheduledTask2Param("Task Parameters", "SmsTemplateProduct", typeof(int), true, "The SMS product to use as a template when creating products imported from SyreLix.")]
    [ScheduledTask2Param("Task Parameters", "PcsTemplateProduct", typeof(int), true, "The PCS product to use as a template when creating products imported from SyreLix.")]
    [ScheduledTask2Param("Task Parameters", "DefaultProductArea", typeof(int), true, "The SMS id of the product area to use if the products area cannot be mapped.")]
    [ScheduledTask2Param("Task Parameters", "DefaultProductLocation", typeof(int), true, "The SMS id of the product location to use if the products location cannot be mapped.")]
    [ScheduledTask2Param("Task Parameters", "EnablePayloadLogging", typeof(bool), false, " If this parameter is set to true then HTTP requests/responses will be logged defaults to false.")]
    public class SyncProducts : IScheduledTask2
    {
        // Extra registrations for the container. A non-null value also makes each run
        // re-initialise the shared container, even when another SyreLix task built it already.
        private readonly Action<IServiceCollection>? _unitTestServices;
        // Leaves the registrations null, so this instance reuses the shared container once any
        // SyreLix task has initialised it.
        public SyncProducts() { }
        // spAction plays the same role as the test services in the other SyreLix tasks.
        public SyncProducts(Action<IServiceCollection> spAction)
        {
            // Stored once and reapplied on every run of this instance through Initialise.
            _unitTestServices = spAction;
        }
        /// <summary>
        /// Entry point for the scheduled PCS task
        /// </summary>
        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pluginServiceProvider)
        {
            // A single try spans initialisation, resolution, the sync and the email, so the first
            // exception skips everything after it.
            try
            {
                // Marks the start of the run in the log. The matching completion line is written
                // only if every step below finishes.
                Log.LogInfo("Executing Sync Products Task");

                // The host's database service. It is passed to Initialise and to the sync, but not
                // to ProductConfig.
                var pluginDatabaseService = pluginServiceProvider.GetService<IPluginDatabaseService>();

                // The container instance is shared with the other SyreLix tasks. If one of them
                // initialised it first, its parameters configured the container and this block is
                // skipped. Only ProductConfig below reads this run's parameters.
                if (!AutofacProviderService.Instance.IsInitialised || _unitTestServices != null)
                {
                    // Receives this run's parameters, but only when initialisation actually
                    // happens here.
                    await AutofacProviderService.Instance.Initialise(dicParameters, pluginDatabaseService, _unitTestServices);
                }

                // Resolved before the notification service, so a failure to resolve the sync
                // service stops the run before notification is touched.
                var syncProducts = AutofacProviderService.Instance.ResolveRequiredDependency<IProductSyncService>();
                // Resolved from the shared container like the sync service, so both reflect the
                // registrations from whichever run initialised it.
                var notificationService = AutofacProviderService.Instance.ResolveRequiredDependency<PcsService.Common.INotificationService>();

                // ProductConfig is built inline from the parameter dictionary alone. The sync
                // returns a FluentResults result whose reasons feed the email.
                var result = await syncProducts.SyncProducts(new ProductConfig(dicParameters), pluginDatabaseService);

                // Errors and successes are reported together in one call, and the host provider is
                // passed on for the notification.
                await notificationService.LogAndSendEmail(result.Errors, result.Successes, "Product Sync Results", pluginServiceProvider);
                // Reached only when the sync and the email both complete without throwing.
                Log.LogInfo("Sync Products Task Complete");
            }
            catch (Exception ex)
            {
                // Logged only. The exception is not rethrown to the scheduler, and no results
                // email is sent for this run.
                Log.LogError($"Exception Caught in SyncProducts.RunTaskAsync", ex);
            }
        }
    }
}
