using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A hidden number with no key; 0.
    /// </summary>
    public static class DefaultValues
    {
        public const double TickNumber = 0;
    }
}
