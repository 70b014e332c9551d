using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Whose own style a stock point takes: its series' or its own.
    /// </summary>
    public enum SeriesTargetElement
    {
        Series,
        Predefined
    }
}
