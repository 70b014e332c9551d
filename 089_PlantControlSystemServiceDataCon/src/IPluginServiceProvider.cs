using System;

namespace PlantControlSystem.Service.DataContracts
{
    /// <summary>
    /// The services the PCS service hands to a running task (IPluginLoggerService,
    /// IPluginDatabaseService, IPluginConfigService, IPluginParamsService, IPluginEmailService,
    /// IPluginEmailQueueService).
    /// </summary>
    public interface IPluginServiceProvider : IServiceProvider
    {
        T GetService<T>();
    }
}
