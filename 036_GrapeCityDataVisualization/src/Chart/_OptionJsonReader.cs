using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Fills an option's properties from a JSON object through their converter attributes; a
    /// missing or non-object value leaves the option as it is.
    /// </summary>
    public static class _OptionJsonReader
    {
        public static T _readJsonObject<T>(T option, JsonElement? json, bool? strictMode)
        {
            return Deserializer.Deserialize(option, json, new _JsonDeserializerSettings(strictMode));
        }

        public static T _fromJson<T>(T option, JsonElement json, _JsonDeserializerSettings settings)
        {
            return Deserializer.Deserialize(option, json, settings);
        }
    }
}
