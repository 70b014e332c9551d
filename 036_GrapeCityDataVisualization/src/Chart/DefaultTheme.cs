using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A hidden number with no key; 0 (a bar plot with no width option draws zero-width bars).
    /// </summary>
    public static class DefaultTheme
    {
        public const double _defaultBarWidthPercent = 0;
    }
}
