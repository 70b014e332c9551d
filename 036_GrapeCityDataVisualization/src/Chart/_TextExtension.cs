using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Small text and type helpers the converted code calls on the value.
    /// </summary>
    public static class _TextExtension
    {
        public static string _toLowerCaseFirstLetter(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return char.ToLowerInvariant(text[0]) + text.Substring(1);
        }

        public static string _asString(this string text) => text;

        public static string GetClassName(this System.Type type) => type.Name;

        /// <summary>
        /// Whether a variable of the type can hold null.
        /// </summary>
        public static bool _isNullable(this System.Type type) => !type.IsValueType || System.Nullable.GetUnderlyingType(type) != null;

        public static double getTime(this System.DateTime dateTime) => new Date(dateTime, null).getTime();

        public static double? _toNumberOrNull(this double? value, object buildOption = null) => value;

        public static int _toInt(this JsonElement json) => (int)json.GetDouble();
    }
}
