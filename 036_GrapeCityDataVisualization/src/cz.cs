using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

/// <summary>
/// Stands for the converted code's lookup of strings by key. The strings are hidden and not in
/// the sources, so each lookup returns the key it was given, as text.
/// </summary>
internal static class cz
{
    public static string j(string hidden, int key)
    {
        return key.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
