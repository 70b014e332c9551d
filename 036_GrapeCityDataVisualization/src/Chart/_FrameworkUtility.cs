using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class _FrameworkUtility
    {
        public const string _fx_string_IAxisScalePolicyBuilder = "_fx_string_IAxisScalePolicyBuilder";
        public const string _fx_string_IQueryInterface = "_fx_string_IQueryInterface";
        public const string _fx_string_IViewRenderBuilder = "_fx_string_IViewRenderBuilder";
        public const string _fx_string_bar_pictorial = "_fx_string_bar_pictorial";
        public const string _fx_string_empty = "_fx_string_empty";
        public const string _fx_string_linear = "_fx_string_linear";
    }
}
