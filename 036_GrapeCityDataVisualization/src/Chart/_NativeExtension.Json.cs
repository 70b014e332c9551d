using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The JSON value tests the converters that import this class call as plain functions.
    /// </summary>
    public static partial class _NativeExtension
    {
        public static bool _isNull(JsonElement json) => json.isNullOrUndefined();
        public static List<JsonElement> ToArray(this JsonElement json) => json.toArray();
        public static bool _isNullOrUndefined(JsonElement json) => json.isNullOrUndefined();
        public static bool _isNumber(JsonElement json) => json.isNumber();
        public static bool _isString(JsonElement json) => json.isString();
        public static bool _isObject(JsonElement json) => json.isObject();
        public static bool _isDate(JsonElement json) => _JsonDeserializerConverterCallbackFactory._isDate(json);
    }
}
