/*
 * Runs as a scheduled task that uploads EDI responses. It initialises the shared Autofac container
 * the same way the download task does. Then it calls every registered response sender in turn with
 * an UploadConfig built from the task parameters. The senders' results are merged into one result
 * whose errors and successes are logged and emailed. An exception anywhere is logged and stops the
 * run.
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
    // This parameter set differs from the download task's, so a container first initialised by
    // either task is built from that task's parameters.
    [ScheduledTask2("General OpenText Upload EDI Messages", "Task parameters:\r\n" +
                                                             "  UserId (String, Required): The TelteRio OpenText user id.\r\n" +
                                                             "  Password (String, Required): The TelteRio password associated with the user id.\r\n" +
                                                             "  BaseUri (String, Required): The uri for the Trading Grid.\r\n" +
                                                             "  CurrentClient (String, Required): The name of the client using the EDI download. This is very important because it controls which buyers e.g. Lantetia, Coles etc. That the service will download orders for." +
                                                             "  EnablePayloadLogging (Boolean, Optional): If this parameter is set to true then HTTP requests/responses will be logged defaults to false." +
                                                             "  IsTest (Boolean, Optional): If this parameter is set to true then the test flag on EDI response messages will be set to true. This is required for testing with the buyer defaults to false." +
                                                             "  UploadHeaders (Object, Required): Headers that are sent to the API when uploading EDIs e.g. {\\\"actionrequest\\\": \\\"upload\\\", \\\"receiverid\\\": \\\"123456\\\", \\\"datatype\\\": \\\"EDI\\\"}", false)]
    [ScheduledTask2Param("Task Parameters", "UserId", typeof(string), true, "The TelteRio OpenText user id.\r\n")]
    [ScheduledTask2Param("Task Parameters", "Password", typeof(string), true, "The TelteRio password associated with the user id.\r\n")]
    [ScheduledTask2Param("Task Parameters", "BaseUri", typeof(string), true, "The uri for the Trading Grid.")]
    [ScheduledTask2Param("Task Parameters", "CurrentClient", typeof(string), true, "The name of the client using the EDI download.")]
    [ScheduledTask2Param("Task Parameters", "EnablePayloadLogging", typeof(bool), false, "If this parameter is set to true then HTTP requests/responses will be logged defaults to false.")]
    [ScheduledTask2Param("Task Parameters", "IsTest", typeof(bool), false, "If this parameter is set to true then the test flag on EDI response messages will be set to true. This is required for testing with the buyer defaults to false.")]
    [ScheduledTask2Param("Task Parameters", "UploadHeaders", typeof(string), true, "Headers that are sent to the API when uploading EDIs.")]
    public class UploadResponses : IScheduledTask2
    {
        // When non-null, forces re-initialisation on every run so test registrations replace the
        // shared container's services.
        private readonly Action<IServiceCollection> _unitTestServices;

        public UploadResponses()
        {
        }

        public UploadResponses(Action<IServiceCollection> unitTestServices)
        {
            _unitTestServices = unitTestServices;
        }

        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> parameters, IPluginServiceProvider pluginServiceProvider)
        {
            var dbService = pluginServiceProvider.GetService<IPluginDatabaseService>();
            var logger = pluginServiceProvider.GetService<IPluginLoggerService>();

            try
            {
                // Skipped once the container exists and no test hook is set, so this run's
                // parameters reach only the UploadConfig below.
                if (!AutofacProviderService.Instance.IsInitialised || _unitTestServices != null)
                {
                    await AutofacProviderService.Instance.Initialise(parameters, dbService, _unitTestServices);
                }

                // Collects one result per sender so that all outcomes can be merged.
                var results = new List<Result>();

                var notificationService = AutofacProviderService.Instance.ResolveRequiredDependency<INotificationService>();

                // Resolves all IResponseSender registrations. If none are registered, the merged
                // result is empty and a notification is still sent.
                var responseSenders = AutofacProviderService.Instance.ResolveAllDependencies<IResponseSender>();
                var uploadConfig = new UploadConfig(parameters);

                // The senders run one after another. A sender that throws skips the remaining
                // senders and the notification and goes straight to the catch block. A sender that
                // returns a failed result does not stop the others.
                foreach (var responseSender in responseSenders)
                {
                    results.Add(await responseSender.SendResponse(uploadConfig));
                }

                // FluentResults merges the list into a single result holding every sender's
                // reasons. Its Errors and Successes therefore span all senders.
                var result = results.Merge();
                await notificationService.LogAndSendEmail(result.Errors, result.Successes, "Upload Responses Task Completed", pluginServiceProvider);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the scheduler sees the run end
                // normally.
                logger.LogError($"Exception caught in UploadResponses.", ex);
            }
        }
    }
}
