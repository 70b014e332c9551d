using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class _AnnotationType
    {
        public const string ELLIPSE = "ELLIPSE";
        public const string GAUGE = "GAUGE";
        public const string IMAGE = "IMAGE";
        public const string LINE = "LINE";
        public const string PATH = "PATH";
        public const string RECTANGLE = "RECTANGLE";
    }
}
