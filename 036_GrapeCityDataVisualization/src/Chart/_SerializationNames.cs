using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class _SerializationNames
    {
        public static class _ExponentialMovingAverageTrendlineOverlayOption
        {
            public const string type = "type";
        }
        public static class _ExponentialTrendlineOverlayOption
        {
            public const string type = "type";
        }
        public static class _FourierTrendlineOverlayOption
        {
            public const string type = "type";
        }
        public static class _ImageOverlayOption
        {
            public const string type = "type";
        }
    }
}
