using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The JSON value tests the converters call as plain functions.
    /// </summary>
    public static class _JsonDeserializerConverterCallbackFactory
    {
        public static bool _isNull(JsonElement json) => json.isNullOrUndefined();
        public static bool _isNullOrUndefined(JsonElement json) => json.isNullOrUndefined();
        public static bool _isNumber(JsonElement json) => json.isNumber();
        public static bool _isString(JsonElement json) => json.isString();
        public static bool _isObject(JsonElement json) => json.isObject();
        public static bool _isDate(JsonElement json)
        {
            if (!json.isString())
            {
                return false;
            }
            System.DateTime date;
            return System.DateTime.TryParse(json.GetString(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.RoundtripKind, out date);
        }
    }
}
