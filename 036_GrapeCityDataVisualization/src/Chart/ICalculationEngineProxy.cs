using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Whether the text names an identifier the proxy can give the value of, and that value.
    /// </summary>
    public interface ICalculationEngineProxy
    {
        bool isIdentityExpression(string expression);
        object getIdentityValue(string identity);
    }
}
