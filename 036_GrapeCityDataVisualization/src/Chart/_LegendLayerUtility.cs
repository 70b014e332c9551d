using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _LegendLayerUtility
    {
        public static class LegendLayerOption
        {
            /// <summary>
            /// A hidden number with no key; 0.
            /// </summary>
            public const double DefaultPriority = 0;
        }
    }
}
