/*
 * A scheduled task, registered by its attribute under a display name, that gets the plugin
 * database service from the host's provider, builds a GAPHelpers from that service's PCS and SMS
 * connection strings, and awaits its data download between two debug log lines.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using PlantControlSystem.Service.DataContracts;

using Valtatia.Logging;


namespace Valtatia.PcsServicePlugins.WelvaLix
{
    [ScheduledTask2("GAP Download Data")]
    public class GAPImportDataTasks : IScheduledTask2
    {
        public async Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pspServiceProvider)
        {
            Log.LogDebug("GAP Download Data Task - RunTask");
            IPluginDatabaseService pl = pspServiceProvider.GetService<IPluginDatabaseService>();
            IPluginConfigService pc = pspServiceProvider.GetService<IPluginConfigService>();

            GAPHelpers GAPHelpers = new GAPHelpers(pl.PcsConnectionString, pl.SmsConnectionString);

            // The call is awaited, so the end line is logged only after the download completes; an
            // exception thrown here leaves RunTaskAsync before that line runs.
            await GAPHelpers.DownloadDataAsync(pl);
            
            Log.LogDebug("GAP Download Data Task - EndTask");
        }
    }


}
