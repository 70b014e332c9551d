using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PlantControlSystem.Service.DataContracts
{
    /// <summary>
    /// A task that the PCS service runs on its schedule. The service creates the class (through
    /// its constructor's IPlugin*Service parameters, if it has any) and calls RunTaskAsync with the
    /// trigger time and the task's configured parameters.
    /// </summary>
    public interface IScheduledTask2
    {
        Task RunTaskAsync(DateTime dTriggerTimestamp, Dictionary<string, string> dicParameters, IPluginServiceProvider pspServiceProvider);
    }
}
