using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public partial class _Utility
    {
        public static double _max(double a, double b) => System.Math.Max(a, b);
        public static double? _max(double? a, double? b) => a == null ? b : b == null ? a : System.Math.Max(a.Value, b.Value);
        public static T _assignOptionObject<T>(T option, JsonElement json, _JsonDeserializerSettings settings) => _OptionJsonReader._fromJson(option, json, settings);
        public static List<JsonElement> _toArray(JsonElement json) => json.toArray();
        public static bool _isTrue(JsonElement json) => json.toBooleanValue();
        /// <summary>
        /// A number read from text, or the fallback when the text holds none.
        /// </summary>
        public static double _parseDoubleNumber(object value, double fallback)
        {
            double number;
            if (value is double d) return d;
            return value != null && Functions.TryParse(value.ToString(), out number) ? number : fallback;
        }
        public static DataValueType ToDataValueType(object value) => _DataValueTypeUtil._createDataValueType(value);
        public static bool IsNumber(object value) => ObjectUtil.IsNumber(value);
        public static bool IsDate(object value) => ObjectUtil.IsDate(value);
        public static bool _isNull(JsonElement json) => json.isNullOrUndefined();
        public static bool _isString(JsonElement json) => json.isString();
        public static bool _isObject(JsonElement json) => json.isObject();
        public static bool _isNumber(JsonElement json) => json.isNumber();
        public static bool _isBoolean(JsonElement json) => json.isBoolean();
        public static bool _isArray(JsonElement json) => json.isArray();
        public static string _toString(JsonElement json) => json._toString();
        public static double _toNumber(JsonElement json) => json.toNumber();
        public static double _toValue(JsonElement json) => json.toNumber();
        public static bool _hasProperty(JsonElement json, string name) => json.hasKey(name);
        public static JsonElement _getProperty(JsonElement json, string name) => json._get(name);
    }
}
