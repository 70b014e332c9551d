using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _OverlayOptionExtension
    {
        public static T _convertBaseProperties<T>(T option, JsonElement json, _JsonDeserializerSettings settings) => _OptionJsonReader._fromJson(option, json, settings);
    }
}
