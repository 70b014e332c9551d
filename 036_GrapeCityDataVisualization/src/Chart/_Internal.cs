using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Stands for a lookup of hidden strings; it returns the key it was given.
    /// </summary>
    public static class _Internal
    {
        public static string g(string key) => key;
    }
}
