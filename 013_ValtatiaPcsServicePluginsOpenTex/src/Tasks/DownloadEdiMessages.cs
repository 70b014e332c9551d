/*
 * Runs as a scheduled task that downloads and parses EDI orders on each trigger. It first makes
 * sure the process-wide Autofac container is initialised with the task parameters and the plugin
 * database service. It then resolves an orchestrator and passes it a DownloadConfig built from the
 * same parameters. The orchestrator's merged errors and successes go to the notification service
 * for logging and email. Any exception is logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autofac;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.OpenText.Config;
using Valtatia.PcsServicePlugins.OpenText.Services;
using Valtatia.PcsServicePlugins.OpenText.Services.Interfaces;
using FluentResults;
using Microsoft.Extensions.DependencyInjection;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.OpenText.Tasks
{
    // The description text and the parameter attributes below list the same keys, so a parameter
    // added or renamed must change in both. The header parameters are declared as strings because
    // they carry JSON text like the examples.
    [ScheduledTask2("General OpenText Download EDI Messages", "Task parameters:\r\n" +
                                                               "  UserId (String, Required): The TelteRio OpenText user id.\r\n" +
                                                               "  Password (String, Required): The TelteRio password associated with the user id.\r\n" +
                                                               "  BaseUri (String, Required): The uri for the Trading Grid.\r\n" +
                                                               "  CurrentClient (String, Required): The name of the client using the EDI download. This is very important because it controls which buyers e.g. Lantetia, Coles etc. That the service will download orders for." +
                                                               "  EmployeeCode (Integer, Required): The employee code of the user to associate with the orders when the orders are imported into SMS." +
                                                               "  SmsSalesRep (Integer, Required): The employee code of the sales rep to associate with the orders when the orders are imported into SMS." +
                                                               "  EnablePayloadLogging (Boolean, Optional): If this parameter is set to true then HTTP requests/responses will be logged defaults to false." +
                                                               "  IsTest (Boolean, Optional): If this parameter is set to true then the test flag on EDI response messages will be set to true. This is required for testing with the buyer defaults to false." +
                                                               "  DuplicateOrderCheckStartCutOff (Integer, Required): Lower bound of the date range of orders to include in the duplicate check in days." +
                                                               "  DuplicateOrderCheckEndCutOff (Integer, Required): Upper bound of the date range of orders to include in the duplicate check in days." +
                                                               "  DownloadHeaders (Object, Required): Headers that are sent to the API when downloading EDIs e.g. {\\\"actionrequest\\\": \\\"download\\\", \\\"receiverid\\\": \\\"123456\\\"}" +
                                                               "  XmlHeaders (Object, Required): Headers that are sent to the API when downloading the list of available EDIs e.g. {\\\"actionrequest\\\": \\\"getmailbox\\\", \\\"listType\\\": \\\"POLLABLE\\\"}" +
                                                               "  MaxThreadsPerBatch (Integer, Optional): The number of concurrent threads that can call the API defaults to 5.", false)]
    [ScheduledTask2Param("Task Parameters", "UserId", typeof(string), true, "The TelteRio OpenText user id.\r\n")]
    [ScheduledTask2Param("Task Parameters", "Password", typeof(string), true, "The TelteRio password associated with the user id.\r\n")]
    [ScheduledTask2Param("Task Parameters", "BaseUri", typeof(string), true, "The uri for the Trading Grid.")]
    [ScheduledTask2Param("Task Parameters", "CurrentClient", typeof(string), true, "The name of the client using the EDI download.")]
    [ScheduledTask2Param("Task Parameters", "EmployeeCode", typeof(int), true, "The employee code of the user to associate with the orders when the orders are imported into SMS.")]
    [ScheduledTask2Param("Task Parameters", "SmsSalesRep", typeof(int), true, "The employee code of the sales rep to associate with the orders when the orders are imported into SMS.")]
    [ScheduledTask2Param("Task Parameters", "EnablePayloadLogging", typeof(bool), false, "If this parameter is set to true then HTTP requests/responses will be logged defaults to false.")]
    [ScheduledTask2Param("Task Parameters", "IsTest", typeof(bool), false, "If this parameter is set to true then the test flag on EDI response messages will be set to true. This is required for testing with the buyer defaults to false.")]
    [ScheduledTask2Param("Task Parameters", "DuplicateOrderCheckStartCutOff", typeof(int), true, "Lower bound of the date range of orders to include in the duplicate check in days.")]
    [ScheduledTask2Param("Task Parameters", "DuplicateOrderCheckEndCutOff", typeof(int), true, "Upper bound of the date range of orders to include in the duplicate check in days.")]
    [ScheduledTask2Param("Task Parameters", "DownloadHeaders", typeof(string), true, "Headers that are sent to the API when downloading EDIs.")]
    [ScheduledTask2Param("Task Parameters", "XmlHeaders", typeof(string), true, "Headers that are sent to the API when downloading the list of available EDIs.")]
    [ScheduledTask2Param("Task Parameters", "MaxThreadsPerBatch", typeof(int), false, "The number of concurrent threads that can call the API defaults to 5.")]
    public class DownloadEdiMessages : IScheduledTask2
    {
        // Registration hook for tests. When it is non-null, every run re-initialises the shared
        // container so the test registrations are applied.
        private readonly Action<IServiceCollection> _unitTestServices;

        // Parameterless constructor for normal scheduling; it leaves the test hook null.
        public DownloadEdiMessages()
        {
        }

        // Test constructor; the callback receives the service collection during container
        // initialisation.
        public DownloadEdiMessages(Action<IServiceCollection> unitTestServices)
        {
            _unitTestServices = unitTestServices;
        }

        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> parameters, IPluginServiceProvider pluginServiceProvider)
        {
            // The database and logger services come from the plugin host, not from the Autofac
            // container. The logger therefore stays usable in the catch block even if container
            // setup fails.
            var dbService = pluginServiceProvider.GetService<IPluginDatabaseService>();
            var logger = pluginServiceProvider.GetService<IPluginLoggerService>();

            try
            {
                // The container is a singleton shared by every task in the process. Without a test
                // hook, parameters passed here only take effect on the first initialisation; later
                // runs reuse that container. Only the config object built below carries this run's
                // parameters.
                if (!AutofacProviderService.Instance.IsInitialised || _unitTestServices != null)
                {
                    await AutofacProviderService.Instance.Initialise(parameters, dbService, _unitTestServices);
                }

                var notificationService = AutofacProviderService.Instance.ResolveRequiredDependency<INotificationService>();

                var ediOrchestrator = AutofacProviderService.Instance.ResolveRequiredDependency<IEdiOrchestrator>();
                // Built on every run, so parameter changes between triggers reach the orchestrator
                // even though the container is reused.
                var config = new DownloadConfig(parameters);

                // Retrieval and parsing are delegated to the orchestrator, which returns one
                // result carrying both error and success reasons.
                var result = await ediOrchestrator.RetrieveAndParseEdis(config);
                // Both lists are passed, so the notification covers partial success as well as
                // failures.
                await notificationService.LogAndSendEmail(result.Errors, result.Successes, "Download EDI Messages Task Completed", pluginServiceProvider);
            }
            catch (Exception ex)
            {
                // Swallowing the exception here ends the run normally for the scheduler. No
                // notification email is sent on this path, only the log entry.
                logger.LogError($"Exception caught in DownloadEdiMessages.RunTaskAsync", ex);
            }
        }
    }
}
