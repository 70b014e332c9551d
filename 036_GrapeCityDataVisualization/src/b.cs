using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

/// <summary>
/// The option population under its short name.
/// </summary>
internal static class b
{
    public static T a<T>(T option, JsonElement? json, bool? strictMode) => _OptionJsonReader._readJsonObject(option, json, strictMode);
}
