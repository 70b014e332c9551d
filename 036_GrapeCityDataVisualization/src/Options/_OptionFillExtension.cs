using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    /// <summary>
    /// Fills a new option from a JSON object and returns it; the "OrNull" form gives null for a
    /// null or missing value.
    /// </summary>
    public static class _OptionFillExtension
    {
        public static T _fromJsonOrNull<T>(this T option, JsonElement json, _JsonDeserializerSettings settings) where T : _Option
        {
            if (json.isNullOrUndefined())
            {
                return null;
            }
            return _OptionJsonReader._fromJson(option, json, settings);
        }

        public static T _assignJsonObjectValue<T>(this T option, JsonElement json, _JsonDeserializerSettings settings) where T : _Option => _OptionJsonReader._fromJson(option, json, settings);

        public static T _fromJsonProperties<T>(this T option, JsonElement json, _JsonDeserializerSettings settings) where T : _Option => _OptionJsonReader._fromJson(option, json, settings);
    }
}
