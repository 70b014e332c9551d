using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class QueryInterface
    {
        public const string IGridLineDisplayPolicy = "IGridLineDisplayPolicy";
        public const string IPointSpacePolicyBuilder = "IPointSpacePolicyBuilder";
        public const string IViewLayoutBuilder = "IViewLayoutBuilder";
        public const string Plugin = "Plugin";
        public const string _overlayDefinitionBuilder = "_overlayDefinitionBuilder";
        public const string _plugin = "_plugin";
    }
}
