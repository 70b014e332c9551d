using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class _BuildInsDataLabelCollectionScope
    {
        public const string _chart = "_chart";
        public const string _point = "_point";
        public const string _sec = "_sec";
        public const string _series = "_series";
    }
}
