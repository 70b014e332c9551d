using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Stands for a priority or option index that was not specified: beyond every given one.
    /// </summary>
    public static class Specified
    {
        public const double Value = double.MaxValue;
    }
}
