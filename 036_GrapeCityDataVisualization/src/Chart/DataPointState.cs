using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The state of a data point when points are clipped to the axes: shown normally, disabled, or
    /// filtered out (by the legend).
    /// </summary>
    public enum DataPointState
    {
        Default,
        Disabled,
        Filtered
    }
}
