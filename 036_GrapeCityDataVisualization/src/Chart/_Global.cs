using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A hidden number with no key; 0.
    /// </summary>
    public static class _Global
    {
        public const double DefaultTickLength = 0;
    }
}
