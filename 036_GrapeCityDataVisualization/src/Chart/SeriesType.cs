using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The kind of a cartesian plot's series: horizontal bars, columns, or ranges.
    /// </summary>
    public enum SeriesType
    {
        Bar,
        Column,
        Range
    }
}
