/*
 * Runs as a scheduled task named "GAP Replenishment Order". It takes the database service from the
 * plugin service provider and builds a GAPHelpers from its PCS and SMS connection strings. It then
 * awaits CreateReplenishmentOrderAsync and logs debug lines around the call.
 */
using Valtatia.PcsServicePlugins.WelvaLix;
using Microsoft.VisualBasic;
using PlantControlSystem.Service.DataContracts;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Valtatia.Logging;

namespace Valtatia.PcsServicePlugins.WelvaLix
{
    [ScheduledTask2("GAP Replenishment Order", null, false)]
    public class GAPReplenishmentOrderTasks : IScheduledTask2
    {
        public async System.Threading.Tasks.Task RunTaskAsync(System.DateTime dTriggerTimestamp, System.Collections.Generic.Dictionary<string, string> dicParameters, PlantControlSystem.Service.DataContracts.IPluginServiceProvider pspServiceProvider)
        {
            Log.LogDebug("GAP Replenishment Order Task - RunTask");

            PlantControlSystem.Service.DataContracts.IPluginDatabaseService pdsDB = pspServiceProvider.GetService<PlantControlSystem.Service.DataContracts.IPluginDatabaseService>();
            PlantControlSystem.Service.DataContracts.IPluginConfigService pcsConfig = pspServiceProvider.GetService<PlantControlSystem.Service.DataContracts.IPluginConfigService>();

            var gapHelpers = new GAPHelpers(pdsDB.PcsConnectionString, pdsDB.SmsConnectionString);
            // The only argument is DateTime.MinValue; the trigger timestamp and task parameters
            // are not passed on. A failure here skips the end log line.
            await gapHelpers.CreateReplenishmentOrderAsync(DateTime.MinValue);

            Log.LogDebug("GAP Replenishment Order Task - EndTask");

        }
    }
}
