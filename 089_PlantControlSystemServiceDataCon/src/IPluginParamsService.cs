using System.Collections.Generic;

namespace PlantControlSystem.Service.DataContracts
{
    /// <summary>
    /// Reads a task parameter converted to T, or tDefault when the parameter is missing or empty.
    /// </summary>
    public interface IPluginParamsService
    {
        T GetParam<T>(Dictionary<string, string> dicParameters, string strName, T tDefault);
    }
}
