using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _OptionPopulator
    {
        public static T _populate<T>(T option, JsonElement json, _JsonDeserializerSettings settings) => _OptionJsonReader._fromJson(option, json, settings);
    }
}
