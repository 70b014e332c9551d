using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Which style of a bar point is applied over the chart-wide style.
    /// </summary>
    public enum DataPointStyleFillLevel
    {
        BarStyle,
        SeriesStyle,
        SeriesInternalStyle,
        DataPointInternalStyle
    }
}
