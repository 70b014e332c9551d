using System;

namespace PlantControlSystem.Service.DataContracts
{
    /// <summary>
    /// The service's log, shared by all tasks.
    /// </summary>
    public interface IPluginLoggerService
    {
        void LogDebug(string strMessage);

        void LogInfo(string strMessage);

        void LogWarning(string strMessage);

        void LogError(string strMessage);

        void LogError(string strMessage, Exception exException);
    }
}
