using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class _Interfaces
    {
        public const string IAxisScalePolicyBuilder = "IAxisScalePolicyBuilder";
        public const string IOrdinalAxisScalePolicy = "IOrdinalAxisScalePolicy";
        public const string ITimeAxisScalePolicy = "ITimeAxisScalePolicy";
    }
}
