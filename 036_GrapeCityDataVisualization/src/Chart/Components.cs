using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class Components
    {
        public static class CoordinateSystem
        {
            public static class CoordinateSystems
            {
                public const string _Polar = "_Polar";
                public const string _Sunburst = "_Sunburst";
            }
        }
    }
}
