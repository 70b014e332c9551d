using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

/// <summary>
/// Stands for the converted code's lookup of numbers by key. The table itself is hidden and not
/// in the sources, so each lookup returns the key it was given.
/// </summary>
internal static class cy
{
    public static int a(int key)
    {
        return key;
    }

    public static long b(int key)
    {
        return key;
    }

    public static double d(int key)
    {
        return key;
    }
}
