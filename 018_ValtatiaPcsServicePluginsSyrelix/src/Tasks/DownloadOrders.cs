/*
 * Runs the scheduled SyreLix order import as a fixed pipeline: download and process orders, create
 * deliveries for whatever the download imported, then optionally lock the orders in SyreLix. The
 * services come from the shared Autofac container, which is built on the first run, or on every
 * run when test registrations are supplied, and is then reused. The per-step config objects are
 * rebuilt from each run's parameter dictionary. The three step results are merged into one
 * FluentResults result, and its errors and successes go to the notification service for logging
 * and email. An exception stops the remaining steps and is only logged, not rethrown.
 */
using Valtatia.Logging;
using Valtatia.PcsServicePlugins.Syrelix.Config;
using Valtatia.PcsServicePlugins.Syrelix.Services;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.Syrelix.Tasks
{
    /// <summary>
    /// Task which creates orders in SMS from SyreLix orders.
    /// </summary>
    [ScheduledTask2("SyreLix Download Orders", "Task parameters:\r\n" +
        "  CurrentClient (string, Required): The name of the client using the SyreLix integration. This is very important." +
        "  Scheme (string, required): The HTTP scheme used by the Business Central Instance either http or https." +
        "  BaseUri (string, required): The URI for SyreLix." +
        "  Path (string, required): " +
        "  APIKey (string, Required): The APIKey used to access the SyreLix API.\r\n" +
        "  SupplierId (string, required): The SyreLix supplierId." +
        "  TimeoutSeconds (int, optional): The length of time the HTTP client should wait for a response from SyreLix. Defaults to 100 seconds." +
        "  MaxRetryAttempts (int, optional): The maximum number of retry attempts for failed HTTP requests. Defaults to 3." +
        "  ResendDelaySeconds (int, optional): The delay in seconds before retrying a failed HTTP request. Defaults to 2 seconds." +
        "  OrdersEndpoint (string, required): The API endpoint for downloading orders." +
        "  OrdersQueryString (string, optional): The query string." +
        "  DuplicateOrderStartDateCutOff (int, required): The number of days in the past to check for duplicate purchase orders." +
        "  DuplicateOrderEndDateCutOff (int, required): The number of days in the future to check for duplicate purchase orders." +
        "  OrderDownloadStartDateCutoff (int, required): The start date cutoff (in days) for the order download period." +
        "  OrderDownloadEndDateCutoff (int, required): The end date cutoff (in days) for the order download period." +
        "  EnableOrderLocking (boolean, optional): If this parameter is set to true then PCS service will lock orders downloaded from SyreLix in SyreLix. Defaults to false." +
        "  OrderLockEndpoint (string, optional): The endpoint used for order locking. If EnableOrderLocking is true then this parameter becomes mandatory." +
        "  OrderStartDateOffsetDays (int, optional): The start date cutoff (in days) for the order period. If EnableOrderLocking is true then this parameter becomes mandatory." +
        "  EmployeeCode (integer, required): Operator code of the SMS employee to associate with the imported SMS order." +
        "  SalesRepCode (integer, required): Operator code of the SMS Sales Rep to associate with the imported SMS order." +
        "  SmsDeliveryEmployee (integer, required): Operator code of the SMS user to associate with the delivery runs with." +
        "  ApproveOrders (bool, optional): When set to true the imported orders will be set to approved. Defaults to false." +
        "  DefaultTruckRun (integer, required): If an order does not have a mappable vehicle id it will map to this id it must exist in the DB." +
        "  EnablePayloadLogging (Boolean, Optional): If this parameter is set to true then HTTP requests/responses will be logged defaults to false.", blnIsAsync: false)]
    [ScheduledTask2Param("Task Parameters", "CurrentClient", typeof(string), blnIsRequired: true, "The name of the client using the SyreLix integration. This is very important.")]
    [ScheduledTask2Param("Task Parameters", "Scheme", typeof(string), blnIsRequired: true, "The HTTP scheme used by the Business Central Instance either http or https.")]
    [ScheduledTask2Param("Task Parameters", "BaseUri", typeof(string), blnIsRequired: true, " The URI for SyreLix.")]
    [ScheduledTask2Param("Task Parameters", "Path", typeof(string), blnIsRequired: true, "")]
    [ScheduledTask2Param("Task Parameters", "APIKey", typeof(string), blnIsRequired: true, "The APIKey used to access the SyreLix API.")]
    [ScheduledTask2Param("Task Parameters", "SupplierId", typeof(string), blnIsRequired: true, "The SyreLix supplierId.")]
    [ScheduledTask2Param("Task Parameters", "TimeoutSeconds", typeof(int), blnIsRequired: false, "The length of time the HTTP client should wait for a response from SyreLix. Defaults to 100 seconds.")]
    [ScheduledTask2Param("Task Parameters", "MaxRetryAttempts", typeof(int), blnIsRequired: false, "The maximum number of retry attempts for failed HTTP requests. Defaults to 3.")]
    [ScheduledTask2Param("Task Parameters", "ResendDelaySeconds", typeof(int), blnIsRequired: false, "The delay in seconds before retrying a failed HTTP request. Defaults to 2 seconds.")]
    [ScheduledTask2Param("Task Parameters", "OrdersEndpoint", typeof(string), blnIsRequired: true, "The API endpoint for downloading orders.")]
    [ScheduledTask2Param("Task Parameters", "OrdersQueryString", typeof(string), blnIsRequired: false, "The query string.")]
    [ScheduledTask2Param("Task Parameters", "DuplicateOrderStartDateCutOff", typeof(int), blnIsRequired: true, "The number of days in the past to check for duplicate purchase orders.")]
    [ScheduledTask2Param("Task Parameters", "DuplicateOrderEndDateCutOff", typeof(int), blnIsRequired: true, "The number of days in the future to check for duplicate purchase orders.")]
    [ScheduledTask2Param("Task Parameters", "OrderDownloadStartDateCutoff", typeof(int), blnIsRequired: true, "The start date cutoff (in days) for the order download period.")]
    [ScheduledTask2Param("Task Parameters", "OrderDownloadEndDateCutoff", typeof(int), blnIsRequired: true, "The end date cutoff (in days) for the order download period.")]
    [ScheduledTask2Param("Task Parameters", "EnableOrderLocking", typeof(bool), blnIsRequired: false, "If this parameter is set to true then PCS service will lock orders downloaded from SyreLix in SyreLix. Defaults to false.")]
    [ScheduledTask2Param("Task Parameters", "OrderLockEndpoint", typeof(string), blnIsRequired: false, "The endpoint used for order locking. If EnableOrderLocking is true then this parameter becomes mandatory.")]
    [ScheduledTask2Param("Task Parameters", "OrderStartDateOffsetDays", typeof(int), blnIsRequired: false, "The start date cutoff (in days) for the order period. If EnableOrderLocking is true then this parameter becomes mandatory.")]
    [ScheduledTask2Param("Task Parameters", "EmployeeCode", typeof(int), blnIsRequired: true, "Operator code of the SMS employee to associate with the imported SMS order.")]
    [ScheduledTask2Param("Task Parameters", "SalesRepCode", typeof(int), blnIsRequired: true, "Operator code of the SMS Sales Rep to associate with the imported SMS order.")]
    [ScheduledTask2Param("Task Parameters", "ApproveOrders", typeof(int), blnIsRequired: false, "When set to true the imported orders will be set to approved. Defaults to false.")]
    [ScheduledTask2Param("Task Parameters", "EnablePayloadLogging", typeof(bool), blnIsRequired: false, " If this parameter is set to true then HTTP requests/responses will be logged defaults to false.")]
    public class DownloadOrders : IScheduledTask2
    {
        // Optional registration callback passed to the container's Initialise; it is null when the
        // parameterless constructor is used. When it is set, the container is re-initialised on
        // every run of this instance, so test registrations apply even after another run has built
        // the container.
        private readonly Action<IServiceCollection>? _unitTestServices;

        // Leaves the test callback null, so this instance initialises the shared container only
        // when it is not yet initialised.
        public DownloadOrders() { }
        // Test constructor: whatever the callback registers is applied through Initialise on each
        // run of this instance.
        public DownloadOrders(Action<IServiceCollection> unitTestServices)
        {
            _unitTestServices = unitTestServices;
        }

        /// <summary>
        /// Entry point for the scheduled PCS task
        /// </summary>
        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pluginServiceProvider)
        {
            // All the steps sit inside one try, so a failure in any step skips the later steps and
            // the results email. The exception is not rethrown to the scheduler.
            try
            {
                Log.LogInfo("Executing Download Orders Task");

                // The database service comes from the host's provider, not the Autofac container.
                // It is passed to container initialisation, to each config that takes it, and to
                // each service call below.
                var pluginDatabaseService = pluginServiceProvider.GetService<IPluginDatabaseService>();

                // AutofacProviderService.Instance is one shared instance across runs and across
                // the SyreLix tasks. Once it is initialised, later runs skip this call, so the
                // parameters passed on the first initialising run are the ones the container was
                // built from. Only the config objects created below see this run's dicParameters.
                if (!AutofacProviderService.Instance.IsInitialised || _unitTestServices != null)
                {
                    await AutofacProviderService.Instance.Initialise(dicParameters, pluginDatabaseService, _unitTestServices);
                }

                // All four services are resolved before any work starts, so the lock service is
                // resolved even when locking is disabled.
                var notificationService = AutofacProviderService.Instance.ResolveRequiredDependency<PcsService.Common.INotificationService>();
                var orderDownloadService = AutofacProviderService.Instance.ResolveRequiredDependency<IOrderDownloadService>();
                var lockOrderService = AutofacProviderService.Instance.ResolveRequiredDependency<ILockOrderService>();
                var deliveryService = AutofacProviderService.Instance.ResolveRequiredDependency<IDeliveryService>();

                // Built after the container step, so it reflects this run's parameters even when
                // the container came from an earlier run. Its EnableOrderLocking flag also decides
                // whether the lock step below runs.
                var config = new DownloadOrderConfig(dicParameters, pluginDatabaseService);

                // Returns both a result and the list of import actions. Only the import actions
                // feed the delivery step, and only the result joins the merge.
                var downloadResult = await orderDownloadService.DownloadAndProcessOrders(config, pluginDatabaseService);

                // Starts as a success with no reasons, so that when the delivery step is skipped,
                // merging it adds nothing to the errors or successes.
                var deliveryResult = Result.Ok();
                // Deliveries are created only when the download produced at least one import
                // action. A null or empty list skips the step, and DeliveryConfig is then never
                // built.
                if (downloadResult.importActions != null && downloadResult.importActions.Count > 0)
                {
                    var deliveryConfig = new DeliveryConfig(dicParameters, pluginDatabaseService);
                    // The delivery service receives this run's import actions together with its
                    // own config and the database service.
                    deliveryResult = await deliveryService.CreateDeliveries(deliveryConfig, pluginDatabaseService, downloadResult.importActions);
                }

                // The same neutral default as the delivery result, kept when locking is off.
                var lockOrdersResult = Result.Ok();

                // Locking depends only on this flag, not on whether the download or delivery steps
                // succeeded, so it also runs after a failed download.
                if (config.EnableOrderLocking)
                {
                    Log.LogInfo("Locking Orders in SyreLix....");
                    var lockConfig = new LockOrderConfig(dicParameters);
                    // Takes both the download config and the lock-specific config, and both are
                    // built from the same parameter dictionary.
                    lockOrdersResult = await lockOrderService.LockOrdersAsync(config, lockConfig, pluginDatabaseService);
                    Log.LogInfo("Finished Locking Orders in SyreLix....");
                }

                // Collects the errors and successes of all three steps into one result, so a
                // single email covers the whole run.
                var results = new List<Result>() { downloadResult.result, deliveryResult, lockOrdersResult }.Merge();

                // Errors and successes are sent together under one subject. The host provider is
                // passed on here, not the Autofac container.
                await notificationService.LogAndSendEmail(results.Errors, results.Successes, "Order Download Results", pluginServiceProvider);
                Log.LogInfo("Download Orders Task Complete");
            }
            catch (Exception ex)
            {
                // Only logged. No results email goes out for this run, because the email call sits
                // inside the try.
                Log.LogError($"Exception Caught in DownloadOrders.RunTaskAsync", ex);
            }
        }
    }
}
