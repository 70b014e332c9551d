/*
 * Runs as a scheduled task named "GAP Download Sales For SOH". It asks the plugin service provider
 * for the database service and builds a GAPHelpers from its PCS and SMS connection strings. It
 * then awaits one call, DowloadGAPSalesAndDeductPCSSOHAsync, and writes debug log lines before and
 * after.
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
    [ScheduledTask2("GAP Download Sales For SOH", null, false)]
    public class GAPGAPDownloadSalesSOHTasks : IScheduledTask2
    {
        public async System.Threading.Tasks.Task RunTaskAsync(System.DateTime dTriggerTimestamp, System.Collections.Generic.Dictionary<string, string> dicParameters, PlantControlSystem.Service.DataContracts.IPluginServiceProvider pspServiceProvider)
        {
            Log.LogDebug("GAP Download Sales For SOH - RunTask");

            PlantControlSystem.Service.DataContracts.IPluginDatabaseService pdsDB = pspServiceProvider.GetService<PlantControlSystem.Service.DataContracts.IPluginDatabaseService>();
            PlantControlSystem.Service.DataContracts.IPluginConfigService pcsConfig = pspServiceProvider.GetService<PlantControlSystem.Service.DataContracts.IPluginConfigService>();

            var gapHelpers = new GAPHelpers(pdsDB.PcsConnectionString, pdsDB.SmsConnectionString);
            // Both date arguments are DateTime.MinValue, so neither dTriggerTimestamp nor
            // dicParameters reaches the helper. An exception thrown here leaves RunTaskAsync, and
            // the end log line is not written.
            await gapHelpers.DowloadGAPSalesAndDeductPCSSOHAsync(DateTime.MinValue, DateTime.MinValue);
            Log.LogDebug("GAP Download Sales For SOH - EndTask");
        }
    }
}
