using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _conversionHelper
    {
        public static T applyJson<T>(T option, JsonElement? json, bool? strictMode) => _OptionJsonReader._readJsonObject(option, json, strictMode);
        public static T convertObject<T>(T option, JsonElement json, _JsonDeserializerSettings settings) => _OptionJsonReader._fromJson(option, json, settings);
    }
}
