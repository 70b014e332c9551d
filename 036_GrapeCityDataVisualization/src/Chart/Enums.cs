using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class Enums
    {
        public static class AnnotationType
        {
            /// <summary>
            /// Names the converted code reads by key; their text is hidden, so each holds its key.
            /// </summary>
            public const string line = "line";
            public const string rectangle = "rectangle";
            public const string ellipse = "ellipse";
        }
    }
}
