using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _Serializer
    {
        public static T FromJsonTo<T>(T option, JsonElement? json, bool? strictMode) => _OptionJsonReader._readJsonObject(option, json, strictMode);
    }
}
