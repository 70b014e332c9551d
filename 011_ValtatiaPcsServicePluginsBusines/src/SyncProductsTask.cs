/*
 * Runs a scheduled sync of products from Business Central: it fetches remote products, syncs them
 * into the plant database, then patches and creates remote products from the sync output, and
 * emails one report. Services come from AutofacProvider, except the database service, which comes
 * from the host's provider. A failing fetch or sync sends its own report and ends the run.
 * Exceptions thrown inside the try are logged and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Valtatia.Logging;
using FluentResults;
using PlantControlSystem.Service.DataContracts;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    [ScheduledTask2("Sync Business Central Products")]
    public class SyncProductsTask : IScheduledTask2
    {
        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pspServiceProvider)
        {
            try
            {
                // Later runs skip Initialise while IsInitialised stays true, so their
                // dicParameters are not passed to it.
                if (!AutofacProvider.IsInitialised) AutofacProvider.Initialise(dicParameters);

                IPluginDatabaseService pluginDatabaseService = pspServiceProvider.GetService<IPluginDatabaseService>();
                IBusinessCentralApiService businessCentralApiService = AutofacProvider.ResolveDependency<IBusinessCentralApiService>();
                Valtatia.BusinessCentral.INotificationService notificationService = AutofacProvider.ResolveDependency<Valtatia.BusinessCentral.INotificationService>();
                ISyncService syncService = AutofacProvider.ResolveDependency<ISyncService>();

                TaskConfig taskConfig = AutofacProvider.ResolveDependency<TaskConfig>();
                // The sync input is taken from productsResult.Value, so a failed fetch is reported
                // in the notification and the remaining steps are not run.
                var productsResult = await businessCentralApiService.GetProducts();
                if (productsResult.IsFailed)
                {
                    await notificationService.LogAndSendEmail(productsResult.Errors, productsResult.Successes, "Products Sync Task Results", taskConfig.SendTo, pspServiceProvider, false);
                    return;
                }
                var syncProductsResult = await syncService.SyncProducts(pluginDatabaseService, productsResult.Value);
                // A failed sync returns here, before any remote write is attempted.
                if (syncProductsResult.IsFailed)
                {
                    await notificationService.LogAndSendEmail(syncProductsResult.Errors, syncProductsResult.Successes, "Products Sync Task Results", taskConfig.SendTo, pspServiceProvider, false);
                    return;
                }
                // The patch result is not checked, so CreateRemoteProducts runs even if patching
                // failed, and both calls get the same sync output.
                var patchProductsResult = await businessCentralApiService.PatchRemoteProducts(syncProductsResult.Value);
                var updateDescriptionResult = await businessCentralApiService.CreateRemoteProducts(syncProductsResult.Value, pluginDatabaseService.SmsConnectionString);
                // The merge joins the errors and successes of all three steps, so the sync step's
                // successes also reach the email.
                var merged = Result.Merge(syncProductsResult, patchProductsResult, updateDescriptionResult);
                await notificationService.LogAndSendEmail(merged.Errors, merged.Successes, "Products Sync Task Results", taskConfig.SendTo, pspServiceProvider, false);
            }
            catch (Exception ex)
            {
                Log.LogError("caught! " + ex);
            }
        }
    }
}
