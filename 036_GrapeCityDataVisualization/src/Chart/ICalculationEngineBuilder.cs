using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Builds a calculation engine of the given type over the proxy that gives identifier values,
    /// or null when it builds no engine of that type.
    /// </summary>
    public interface ICalculationEngineBuilder : IPlugin
    {
        ICalculationEngine buildCalculationEngine(string type, ICalculationEngineProxy engineProxy);
    }
}
