/*
 * Uploads orders on a scheduled run and passes the upload result's errors and successes to the
 * notification service for logging and email. Like the download task, it makes sure the shared
 * static AutofacProvider is initialised before resolving services. It then builds its
 * configuration on each run from the trigger parameters and the plugin database. Anything thrown
 * during the run, including during initialisation or notification, is caught and logged rather
 * than propagated.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using PlantControlSystem.Service.DataContracts;
using Valtatia.Logging;
using Valtatia.PcsService.Common;
using Valtatia.PcsServicePlugins.Garronor.Config;
using Valtatia.PcsServicePlugins.Garronor.Services;

namespace Valtatia.PcsServicePlugins.Garronor.Tasks
{
    [ScheduledTask2("Garronor - SyreLix Upload Orders")]
    public class UploadOrders: IScheduledTask2
    {
        /// <summary>
        /// Null unless supplied by the test constructor; if set, it is handed to Initialise and
        /// forces a rebuild on each run.
        /// </summary>
        private readonly Action<IServiceCollection> _unitTestServices;

        public UploadOrders() { }
        
        public UploadOrders(Action<IServiceCollection> spAction)
        {
            _unitTestServices = spAction;
        }

        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters,
            IPluginServiceProvider pspServiceProvider)
        {
            try
            {
                IPluginDatabaseService pdbDBService = pspServiceProvider.GetService<IPluginDatabaseService>();
                if (!AutofacProvider.IsInitialised || _unitTestServices != null)
                {
                    AutofacProvider.Initialise(dicParameters, pdbDBService, _unitTestServices);
                }
                
                // Resolution must follow the initialisation check, because
                // ResolveRequiredDependency reads the shared container.
                var orderUploadService = AutofacProvider.ResolveRequiredDependency<IOrderUploadService>();
                var notificationService = AutofacProvider.ResolveRequiredDependency<INotificationService>();

                var uploadOrderConfig = new UploadOrderConfig(dicParameters, pdbDBService);
                
                var result =  await orderUploadService.UploadOrders(uploadOrderConfig, pdbDBService);

                await notificationService.LogAndSendEmail(result.Errors, result.Successes, "Order Upload Results",
                    pspServiceProvider,
                    false);
            }
            catch (Exception ex)
            {
                Log.LogError("Exception Caught in UploadOrders.RunTaskAsync", ex);
            }
        }
    }
}
