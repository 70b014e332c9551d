using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The value of an expression; the name tells what the expression is for.
    /// </summary>
    public interface ICalculationEngine
    {
        object evaluate(string name, string expression);
    }
}
