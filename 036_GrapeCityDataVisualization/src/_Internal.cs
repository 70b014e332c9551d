using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

/// <summary>
/// The lookup of a hidden name; the text is not in the sources, so it returns the key it was
/// given.
/// </summary>
internal static class _Internal
{
    public static string g(string key) => key;
}
