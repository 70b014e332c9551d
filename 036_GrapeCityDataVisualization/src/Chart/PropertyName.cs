using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class PropertyName
    {
        public const string colorLegend = "colorLegend";
        public const string parallelPointModel = "parallelPointModel";
        public const string parallelSeriesModel = "parallelSeriesModel";
    }
}
