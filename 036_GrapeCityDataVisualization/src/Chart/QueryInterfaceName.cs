using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class QueryInterfaceName
    {
        public const string AttachmentAgentProvider = "AttachmentAgentProvider";
        public const string BoxBounded = "BoxBounded";
        public const string RectangleBoxRectangleAnnotation = "RectangleBoxRectangleAnnotation";
        public const string _BoxBounded = "_BoxBounded";
        public const string _IBoxBounded = "_IBoxBounded";
    }
}
