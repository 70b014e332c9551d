using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class _RenderApiNames
    {
        public const string _renderApi_name_measureSingleLineString = "_renderApi_name_measureSingleLineString";
        public const string _renderApi_name_measureMultiLineString = "_renderApi_name_measureMultiLineString";
        public const string _renderApi_name_drawSingleLineString = "_renderApi_name_drawSingleLineString";
        public const string _renderApi_name_drawMultiLineString = "_renderApi_name_drawMultiLineString";
        public const string _renderApi_name_drawMultiLines = "_renderApi_name_drawMultiLines";
        public const string _renderApi_name_drawDonut = "_renderApi_name_drawDonut";
        public const string _plugin_type_render = "_plugin_type_render";

        public static class _ErrorCode
        {
            public const ErrorCode _render_invalid_render_state = ErrorCode._render_invalid_render_state;
        }

        public static class _ChangeTypeUtility
        {
            public static double _changeIntToDouble(int value) => value;
        }
    }
}
