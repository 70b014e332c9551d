using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static class _ValueTypeUtility
    {
        public static bool isNull(JsonElement json) => json.isNullOrUndefined();
        public static bool isBoolean(JsonElement json) => json.isBoolean();
        public static bool isDictionary(JsonElement json) => json.isObject();
        public static bool toBoolean(JsonElement json) => json.toBooleanValue();
    }
}
