using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The kinds of view a view size policy is built for: chart is the chart control itself.
    /// </summary>
    public static class ChartViewType
    {
        public const ElementType chart = ElementType.Control;
    }
}
