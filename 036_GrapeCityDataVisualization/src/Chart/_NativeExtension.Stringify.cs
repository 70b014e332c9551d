using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public static partial class _NativeExtension
    {
        public static string jsonStringify(object value) => value is JsonElement json ? json.GetRawText() : System.Text.Json.JsonSerializer.Serialize(value);
    }
}
